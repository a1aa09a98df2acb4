// Stand-in for the Unity engine API (part 7: UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.UI).
// Events keep and call their listeners; widgets are plain holders of the values the scripts set.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> m_listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			m_listeners.Remove(call);
		}

		public void Invoke()
		{
			foreach (var listener in m_listeners.ToArray())
			{
				listener();
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (var listener in m_listeners.ToArray())
			{
				listener(arg0);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper : IDisposable
	{
		public void Clear()
		{
		}

		public void Dispose()
		{
		}
	}

	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;

		/// <summary>
		/// Null unless the game object's transform was replaced by a RectTransform, since adding a
		/// Graphic here does not add one as Unity does.
		/// </summary>
		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		/// <summary>
		/// This and SetVerticesDirty do nothing, so OnPopulateMesh is never called here. Unity
		/// rebuilds the graphic and calls it.
		/// </summary>
		public virtual void SetMaterialDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public virtual string text { get; set; } = string.Empty;
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public TextAnchor alignment { get; set; }
		public bool alignByGeometry { get; set; }
		public bool supportRichText { get; set; } = true;
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; } = 1f;
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float alphaHitTestMinimumThreshold { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color32(255, 255, 255, 255),
					highlightedColor = new Color32(245, 245, 245, 255),
					pressedColor = new Color32(200, 200, 200, 255),
					disabledColor = new Color32(200, 200, 200, 128),
					colorMultiplier = 1f,
					fadeDuration = 0.1f
				};
			}
		}
	}

	public class FontData
	{
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool bestFit { get; set; }
		public int minSize { get; set; }
		public int maxSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool alignByGeometry { get; set; }
		public bool richText { get; set; }
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; }

		public static FontData defaultFontData
		{
			get
			{
				return new FontData
				{
					fontSize = 14,
					lineSpacing = 1f,
					fontStyle = FontStyle.Normal,
					bestFit = false,
					minSize = 10,
					maxSize = 40,
					alignment = TextAnchor.UpperLeft,
					horizontalOverflow = HorizontalWrapMode.Wrap,
					verticalOverflow = VerticalWrapMode.Truncate,
					richText = true,
					alignByGeometry = false
				};
			}
		}
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		public virtual void OnPointerDown(PointerEventData eventData)
		{
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
		}
	}

	/// <summary>
	/// Unlike Unity's Button, this one has no onClick event, and a pointer click invokes nothing.
	/// </summary>
	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool m_isOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn != value)
				{
					m_isOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int>
		{
		}

		private int m_value;

		public List<OptionData> options { get; set; } = new List<OptionData>();

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		/// <summary>
		/// No clamping to the option range here, unlike Unity, which keeps the value between 0 and
		/// the last option index. An out-of-range value is stored and passed to listeners as given.
		/// </summary>
		public int value
		{
			get { return m_value; }
			set
			{
				if (m_value != value)
				{
					m_value = value;
					onValueChanged.Invoke(value);
				}
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			m_value = 0;
		}

		public void AddOptions(List<OptionData> options)
		{
			this.options.AddRange(options);
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// The drag handlers are empty, so dragging never scrolls the content as Unity's ScrollRect
		/// does.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}

	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout { get; set; }
	}

	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}
}
