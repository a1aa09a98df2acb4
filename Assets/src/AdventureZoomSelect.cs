/*
 * Animates a selectable tile. Setting IsSelected picks a target color and a target scale, and
 * Update eases the Image color and the ScalePanel scale toward them each frame. Once the scale is
 * within 0.001 of its target, both values snap to their targets. Clicks raise Clicked.
 */
using UnityEngine;
using Assets.ViewModels.Interfaces;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdventureZoomSelect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler,
	IPointerClickHandler
{
	public GameObject ScalePanel;
	public Image Image;
	public Color SelectedColor;
	public Color NormalColor;

	public float SelectedScale = 1.1f;
	public float lerpSpeed = 4.0f;

	public Button.ButtonClickedEvent Clicked = new Button.ButtonClickedEvent();
	
	private Color m_targetColor;
	private Vector3 m_targetScale;
	private bool m_lerp;

	public bool IsHover { get; private set; }

	private bool m_isSelected;

	private Vector3 m_originalScale;

	public bool IsSelected
	{
		get
		{
			return m_isSelected;
		}
		set
		{
			if (m_isSelected != value)
			{
				m_isSelected = value;
				m_targetColor = m_isSelected ? SelectedColor : NormalColor;
				// Start must run before IsSelected first changes, because m_originalScale is zero
				// until then; with SelectedScale 1.1 and an original scale of 1, selecting targets
				// 1.1.
				m_targetScale = IsSelected ? m_originalScale * SelectedScale : m_originalScale;
				m_lerp = true;
			}
		}
	}

	void Start()
	{
		m_originalScale = transform.localScale;
		m_targetScale = m_originalScale;
	}

	void Update()
	{
		if (m_lerp)
		{
			// Each frame covers the fraction lerpSpeed × deltaTime of the remaining gap, e.g. 4 ×
			// 0.016 ≈ 6% at 60 fps, so the change slows as it nears the target.
			Image.color = Color.Lerp(Image.color, m_targetColor, lerpSpeed * Time.deltaTime);
			ScalePanel.transform.localScale = Vector3.Lerp(ScalePanel.transform.localScale, m_targetScale, lerpSpeed * Time.deltaTime);

			if (Vector3.Distance(ScalePanel.transform.localScale, m_targetScale) < .001f)
			{
				Image.color = m_targetColor;
				ScalePanel.transform.localScale = m_targetScale;
				m_lerp = false;
			}
		}
		
	}

	public void OnPointerEnter(PointerEventData eventData)
	{

	}

	public void OnPointerExit(PointerEventData eventData)
	{

	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Clicked.Invoke();
	}
}
