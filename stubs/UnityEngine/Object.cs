// Stand-in for the Unity engine API (part 1: object model). Objects, game objects, components,
// transforms and behaviours; the messages and coroutines are run by EngineLoop (part 2).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_destroyed;
		private string m_name;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.m_destroyed;
		}

		// Like the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aAlive = IsAlive(a), bAlive = IsAlive(b);
			if (!aAlive || !bAlive)
			{
				return aAlive == bAlive;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : (other == null && !IsAlive(this));
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			if (t > 0f)
			{
				EngineLoop.After(t, () => DestroyImmediate(obj), null, null);
				return;
			}
			DestroyImmediate(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			if (obj is GameObject go)
			{
				go.DestroyAll();
			}
			else if (obj is Transform tr)
			{
				// Destroying a Transform destroys its whole game object in this stub, whereas
				// Unity refuses to destroy a Transform component and logs an error.
				DestroyImmediate(tr.gameObject);
			}
			else if (obj is Component c)
			{
				c.gameObject.RemoveComponent(c);
			}
			else
			{
				obj.m_destroyed = true;
			}
		}

		/// <summary>
		/// Does nothing here, whereas Unity marks the root object so it survives the next scene
		/// load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return GameObject.AllLive(true).SelectMany(g => g.AllObjects()).OfType<T>().ToArray();
		}

		/// <summary>
		/// Makes a shallow copy: a new game object tree whose components get the original's field values.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			// Unlike Unity, which renames only the root, every cloned object here, children
			// included, gets "(Clone)" added to its name. Fields that point at objects inside the
			// original tree still point there afterwards, whereas Unity remaps them to the
			// matching clones.
			if (original is Component c)
			{
				var copy = c.gameObject.Clone(null);
				return (T)(Object)copy.AllComponents()[Array.IndexOf(c.gameObject.AllComponents(), c)];
			}
			return (T)(Object)((GameObject)(Object)original).Clone(null);
		}

		internal static void CopyFields(object from, object to)
		{
			for (var type = from.GetType(); !type.IsAssignableFrom(typeof(MonoBehaviour)); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					field.SetValue(to, field.GetValue(from));
				}
			}
		}
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> s_all = new List<GameObject>();
		private readonly List<Component> m_components = new List<Component>();
		private bool m_activeSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			lock (s_all)
			{
				s_all.Add(this);
			}
			AddComponent(typeof(Transform));
		}

		public Transform transform { get; private set; }

		public string tag { get; set; } = "Untagged";

		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t is object; t = t.parent)
				{
					if (!t.gameObject.m_activeSelf)
					{
						return false;
					}
				}
				return !m_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
			{
				return;
			}
			m_activeSelf = value;
			RefreshTree();
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		internal static List<GameObject> AllLive(bool activeOnly)
		{
			lock (s_all)
			{
				return s_all.Where(g => !activeOnly || g.activeInHierarchy).ToList();
			}
		}

		internal Component[] AllComponents()
		{
			return m_components.ToArray();
		}

		internal IEnumerable<Object> AllObjects()
		{
			yield return this;
			foreach (var c in AllComponents())
			{
				yield return c;
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			var component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			if (component is Transform tr)
			{
				// A RectTransform takes the place of the plain transform, keeping its place in the tree.
				var old = transform;
				transform = tr;
				if (old is object)
				{
					m_components.Remove(old);
					tr.TakeOver(old);
				}
				m_components.Insert(0, tr);
				return tr;
			}
			m_components.Add(component);
			if (component is Behaviour b)
			{
				b.Refresh();
			}
			return component;
		}

		internal void RemoveComponent(Component c)
		{
			c.m_destroyed = true;
			(c as Behaviour)?.Refresh();
			if (c is MonoBehaviour mb)
			{
				EngineLoop.SendMessage(mb, "OnDestroy");
				EngineLoop.StopAll(mb);
				EngineLoop.CancelInvokes(mb);
			}
			m_components.Remove(c);
		}

		internal void DestroyAll()
		{
			foreach (var child in transform.Children().ToList())
			{
				child.gameObject.DestroyAll();
			}
			transform.parent = null;
			m_destroyed = true;
			foreach (var c in AllComponents().Reverse())
			{
				RemoveComponent(c);
			}
			lock (s_all)
			{
				s_all.Remove(this);
			}
		}

		internal void RefreshTree()
		{
			foreach (var c in AllComponents())
			{
				(c as Behaviour)?.Refresh();
			}
			foreach (var child in transform.Children().ToList())
			{
				child.gameObject.RefreshTree();
			}
		}

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name + "(Clone)");
			copy.m_activeSelf = m_activeSelf;
			copy.tag = tag;
			if (transform is RectTransform)
			{
				copy.AddComponent<RectTransform>();
			}
			copy.transform.CopyFrom(transform);
			copy.transform.SetParent(parent, false);
			foreach (var c in AllComponents().Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				CopyFields(c, cc);
				cc.gameObject = copy;
				copy.m_components.Add(cc);
				if (cc is Behaviour b)
				{
					b.m_enabled = ((Behaviour)c).m_enabled;
				}
			}
			foreach (var child in transform.Children().ToList())
			{
				child.gameObject.Clone(copy.transform);
			}
			copy.RefreshTree();
			return copy;
		}

		public T GetComponent<T>()
		{
			return AllComponents().OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return AllComponents().OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			CollectInChildren(result, includeInactive);
			return result.ToArray();
		}

		private void CollectInChildren<T>(List<T> result, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			result.AddRange(AllComponents().OfType<T>());
			foreach (var child in transform.Children())
			{
				child.gameObject.CollectInChildren(result, includeInactive);
			}
		}

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t is object; t = t.parent)
			{
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject?.transform; }
		}

		public override string name
		{
			get { return gameObject is object ? gameObject.name : base.name; }
			set
			{
				if (gameObject is object)
				{
					gameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return gameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return gameObject.GetComponentInParent<T>();
		}
	}

	public class Transform : Component, IEnumerable
	{
		private readonly List<Transform> m_children = new List<Transform>();
		private Transform m_parent;

		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		internal List<Transform> Children()
		{
			return m_children;
		}

		/// <summary>
		/// The worldPositionStays argument is ignored. Position, rotation and scale are stored per
		/// transform, not relative to the parent, so moving or reparenting a parent never carries
		/// its children along as Unity does.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			m_parent?.m_children.Remove(this);
			m_parent = parent;
			parent?.m_children.Add(this);
			gameObject?.RefreshTree();
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		public Transform FindChild(string name)
		{
			return m_children.FirstOrDefault(c => c.name == name);
		}

		/// <summary>
		/// A root transform reports 0 here, and SetSiblingIndex ignores it. Unity orders root
		/// objects within their scene.
		/// </summary>
		public int GetSiblingIndex()
		{
			return m_parent is null ? 0 : m_parent.m_children.IndexOf(this);
		}

		public void SetSiblingIndex(int index)
		{
			if (m_parent is null)
			{
				return;
			}
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(Math.Max(0, Math.Min(index, m_parent.m_children.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void Rotate(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public IEnumerator GetEnumerator()
		{
			return m_children.ToList().GetEnumerator();
		}

		internal void TakeOver(Transform old)
		{
			CopyFrom(old);
			m_parent = old.m_parent;
			if (m_parent is object)
			{
				m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
			}
			foreach (var child in old.m_children)
			{
				child.m_parent = this;
				m_children.Add(child);
			}
		}

		internal void CopyFrom(Transform other)
		{
			position = other.position;
			rotation = other.rotation;
			localScale = other.localScale;
		}
	}

	public class RectTransform : Transform
	{
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken;
		internal bool m_on;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				Refresh();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && !m_destroyed && gameObject is object && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// Sends Awake once the object is active, then OnEnable/OnDisable as the behaviour turns on or off.
		/// </summary>
		internal void Refresh()
		{
			var mb = this as MonoBehaviour;
			if (!m_awoken && !m_destroyed && gameObject is object && gameObject.activeInHierarchy)
			{
				m_awoken = true;
				if (mb is object)
				{
					EngineLoop.SendMessage(mb, "Awake");
				}
			}
			var on = m_awoken && isActiveAndEnabled;
			if (on != m_on)
			{
				m_on = on;
				if (mb is object)
				{
					EngineLoop.SendMessage(mb, on ? "OnEnable" : "OnDisable");
					if (!on && (gameObject is null || !gameObject.activeInHierarchy))
					{
						EngineLoop.StopAll(mb);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.Start(this, routine);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.After(time, () =>
				{
					if (IsAlive(this))
					{
						EngineLoop.SendMessage(this, methodName);
					}
				}, this, methodName);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored, so AddComponent here never adds the required component, which Unity
		/// adds on its own.
		/// </summary>
		public RequireComponent(Type type)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
