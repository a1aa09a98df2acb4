/*
 * Fades an Image's alpha with an iTween value tween, either down to 0 or back up to 1, over
 * fadeDuration seconds. iTween calls FadeUpdate on this object each step to write the alpha. When
 * the tween ends it calls FadeComplete, which may destroy this object and then raises
 * OnFadeComplete.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Fader : MonoBehaviour {

	public float fadeDuration = 0.5f;
	public Image fadeTarget;
	public bool destroyOnComplete = false;
	public UnityEvent OnFadeComplete = new UnityEvent ();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BeginFade()
	{
		// The tween starts from the current alpha but always takes the full duration. For example,
		// 0.4 fades to 0 over 0.5 seconds.
		iTween.ValueTo(fadeTarget.gameObject, iTween.Hash("from", fadeTarget.color.a, "to", 0f, "time", fadeDuration, "onupdatetarget", gameObject, "onupdate", "FadeUpdate", "oncompletetarget", this.gameObject, "oncomplete", "FadeComplete"));
	}

	public void ReverseFade()
	{
		iTween.ValueTo(fadeTarget.gameObject, iTween.Hash("from", fadeTarget.color.a, "to", 1f, "time", fadeDuration, "onupdatetarget", gameObject, "onupdate", "FadeUpdate", "oncompletetarget", this.gameObject, "oncomplete", "FadeComplete"));
	}

	public void FadeUpdate(float newValue)
	{
		Color newColor = fadeTarget.color;
		// Only alpha changes; the target's RGB is kept.
		newColor = new Color (fadeTarget.color.r, fadeTarget.color.g, fadeTarget.color.b, newValue);
		fadeTarget.color = newColor;
	}

	public void FadeComplete()
	{
		if (destroyOnComplete) 
		{
			// Destroy takes effect at the end of the frame, so the event below still runs.
			Destroy (gameObject);
		}

		OnFadeComplete.Invoke ();
	}
}
