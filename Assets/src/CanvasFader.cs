/*
 * Fades a CanvasRenderer, and every CanvasRenderer beneath it, in and out with iTween, which
 * drives the alpha through FadeUpdate and ends in FadeComplete. Enabling snaps alpha to zero and
 * fades it to one, while disabling or Wipeout fades it to zero. After a Wipeout fade, this object,
 * the dialog content and the block overlay are destroyed.
 */
using UnityEngine;
using UnityEngine.Events;

public class CanvasFader : MonoBehaviour 
{

	public CanvasRenderer fadeTarget;
	public UnityEvent OnFadeComplete = new UnityEvent();
	public float fadeDuration = 0.5f;
	public bool destroyOnComplete;
	public GameObject DialogContentToDestroy;
	public GameObject BlockOverlayToDestroy;
	
	// Use this for initialization
	void Start () 
	{
		if (DialogContentToDestroy == null)
		{
			DialogContentToDestroy = gameObject;
		}
	}

	void OnEnable()
	{
		FadeUpdate(0.0f);
		BeginFadeIn();
	}

	void OnDisable()
	{
		BeginFadeOut();
	}

	public void Wipeout()
	{
		destroyOnComplete = true;

		BeginFadeOut();
	}

	public void BeginFadeIn()
	{
		// Starting from the current alpha lets a fade reverse midway without a jump.
		iTween.ValueTo(fadeTarget.gameObject, iTween.Hash("from", fadeTarget.GetAlpha(), "to", 1.0f, "time", fadeDuration, "onupdatetarget", gameObject, "onupdate", "FadeUpdate", "oncompletetarget", gameObject, "oncomplete", "FadeComplete"));
	}
	
	public void BeginFadeOut()
	{
		iTween.ValueTo(fadeTarget.gameObject, iTween.Hash("from", fadeTarget.GetAlpha(), "to", 0.0f, "time", fadeDuration, "onupdatetarget", gameObject, "onupdate", "FadeUpdate", "oncompletetarget", gameObject, "oncomplete", "FadeComplete"));
	}
	
	public void FadeUpdate(float newValue)
	{
		fadeTarget.SetAlpha(newValue);

		// Includes fadeTarget itself, since GetComponentsInChildren also returns the object's own
		// component.
		var allRenderers = fadeTarget.GetComponentsInChildren<CanvasRenderer>();
		foreach (var r in allRenderers)
		{
			r.SetAlpha(newValue);
		}

	}
	
	public void FadeComplete()
	{
		// When destroyOnComplete is set, the objects are destroyed first, and the listeners are
		// still invoked in the same call.
		if(destroyOnComplete)
		{
			Destroy(gameObject);
			Destroy(DialogContentToDestroy);
			Destroy(BlockOverlayToDestroy);
		}
	
		OnFadeComplete.Invoke();
	}
}
