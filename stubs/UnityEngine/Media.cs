// Stand-in for the Unity engine API (part 5: textures, sprites, fonts, physics, audio and animation).
// Nothing is drawn, simulated or played: these are plain holders of the values the scripts set.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Bilinear = 1,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Clamp = 1
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// The encoded image last loaded.
		/// </summary>
		public byte[] EncodedData { get; private set; }

		/// <summary>
		/// Keeps the bytes; a PNG's size is read from its header.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			EncodedData = data;
			if (data != null && data.Length >= 24 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				// Width and height are read from the big-endian IHDR fields in bytes 16 to 23.
				// Other formats, such as JPEG, keep the size given to the constructor, where Unity
				// decodes them and takes their size.
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			// Any non-empty byte array counts as loaded, where Unity returns false for data it
			// cannot decode.
			return data != null && data.Length > 0;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			// Only the texture is kept. Rect, pivot and pixels per unit are ignored.
			return new Sprite { texture = texture };
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum HorizontalWrapMode
	{
		Wrap,
		Overflow
	}

	public enum VerticalWrapMode
	{
		Truncate,
		Overflow
	}

	public class Material : Object
	{
	}

	public class Mesh : Object
	{
		public Vector3[] normals { get; set; } = new Vector3[0];
	}

	public class Renderer : Component
	{
	}

	public class MeshRenderer : Renderer
	{
		public Material material { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public class Collider : Component
	{
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; } = new Mesh();
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	/// <summary>
	/// No physics run: a force adds straight to the velocity; torque is not kept.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public int solverIterations { get; set; } = 6;

		public void AddForce(Vector3 force)
		{
			velocity += force / mass;
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; set; }

		public Transform transform
		{
			get { return gameObject?.transform; }
		}
	}

	public class AudioSource : Behaviour
	{
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;

		public void Play()
		{
		}
	}

	public class Animator : Behaviour
	{
		public void SetBool(string name, bool value)
		{
		}

		public void SetTrigger(string name)
		{
		}
	}

	public class CanvasRenderer : Component
	{
		private float m_alpha = 1f;

		public float GetAlpha()
		{
			return m_alpha;
		}

		public void SetAlpha(float alpha)
		{
			m_alpha = alpha;
		}
	}
}
