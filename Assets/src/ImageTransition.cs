/*
 * Cross-fades an Image to whatever sprite is placed in the sprite field. Update notices a mismatch
 * and either fades the first sprite straight in or fades the old one out. FadeOutComplete then
 * assigns the new sprite and fades it in after ImageFadeInDelay seconds. iTween invokes FadeUpdate
 * and the completion methods by name.
 */
using System.Collections;

using UnityEngine;
using System.Linq;

using UnityEngine.UI;

using Assets.ViewModels.Common;
using System;

public class ImageTransition : MonoBehaviour
{
	public float ImageFadeInDelay;
	public float ImageFadeOutDelay;
	
	public float ImageFadeInTime = .5F;
	public float ImageFadeOutTime = .5F;
	
	public Sprite sprite;
	public Image image;
	private Sprite m_newSprite;
	
	private bool m_isFadingOut;
	private bool m_isFadingIn;
	
	void Update()
	{
		// A change during a fade-in starts the fade-out from the current alpha.
		if (!m_isFadingOut && image.sprite != sprite)
		{
			if (image.sprite == null)
			{
				FadeUpdate(0);
				image.sprite = sprite;
				BeginFadeIn();
			}
			else
			{
				BeginFadeOut();
			}
		}
	}
	
	void BeginFadeIn()
	{
		m_isFadingIn = true;
		m_isFadingOut = false;
		
		iTween.ValueTo(image.gameObject, iTween.Hash(
        "from", image.color.a,
        "to", 1f,
        "time", ImageFadeInTime,
        "onupdatetarget", gameObject, //This Object
        "onupdate", "FadeUpdate",
        "oncompletetarget", gameObject, //This Object
        "oncomplete", "FadeInComplete"
		));
	}
	
	void BeginFadeOut()
	{
		m_isFadingIn = false;
		m_isFadingOut = true;
		
		iTween.ValueTo(image.gameObject, iTween.Hash(
        "from", image.color.a,
        "to", 0f,
        "time", ImageFadeOutTime,
        "onupdatetarget", gameObject, //This Object
        "onupdate", "FadeUpdate",
        "oncompletetarget", gameObject, //This Object
        "oncomplete", "FadeOutComplete"
		));
	}
	
	public void FadeUpdate(float newValue)
	{
		image.color = new Color(image.color.r, image.color.g, image.color.b, newValue);
	}
	
	public void FadeInComplete()
	{
		m_isFadingIn = false;
	}
	
	public void FadeOutComplete()
	{
		m_isFadingOut = false;
		image.sprite = sprite;
		StartCoroutine(FadeInDelay());
	}
	
	IEnumerator FadeInDelay()
	{
		yield return new WaitForSeconds(ImageFadeInDelay);
		// If the sprite field changed during the delay, the fade-in is skipped; Update then sees
		// the mismatch and fades out from alpha 0 before showing the newer sprite.
		if (image.sprite == sprite)
			BeginFadeIn();
	}
}
