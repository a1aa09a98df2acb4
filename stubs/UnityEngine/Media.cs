// Stand-in for the Unity engine API (part 5: textures, sprites, fonts, physics, audio and animation).
// Nothing is drawn, simulated or played: these are plain holders of the values the scripts set.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
		RGBA32 = 4
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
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
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			return data != null && data.Length > 0;
		}

		public byte[] EncodeToPNG()
		{
			return EncodedData;
		}

		public void SetPixel(int x, int y, Color color)
		{
		}

		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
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
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
	}

	public class Mesh : Object
	{
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector3[] vertices { get; set; } = new Vector3[0];
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; }
		public Material sharedMaterial { get; set; }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		public Mesh sharedMesh { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; } = new Mesh();
	}

	public class BoxCollider : Collider
	{
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	/// <summary>
	/// No physics run: forces and torques add straight to the velocities.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public int solverIterations { get; set; } = 6;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		public bool IsSleeping()
		{
			return velocity.sqrMagnitude < 1E-4f && angularVelocity.sqrMagnitude < 1E-4f;
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.VelocityChange ? force : force / mass;
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			angularVelocity += mode == ForceMode.VelocityChange ? torque : torque / mass;
		}
	}

	public class Collision
	{
		public GameObject gameObject { get; set; }
		public Vector3 relativeVelocity { get; set; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
		}

		public void Stop()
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
