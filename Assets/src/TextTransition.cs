/*
 * Fades a Text from the string it shows to the text field. When the two differ, Update fades the
 * old string out, and FadeOutComplete writes the new string and fades it in after FadeInDelay
 * seconds. The first change skips the fade-out and starts from alpha 0. With FadeChildren set,
 * Start hides this object's descendants, and each fade step gives the text object's descendants
 * the same alpha.
 */
using System.Collections;

using UnityEngine;
using System.Linq;

using UnityEngine.UI;

using Assets.ViewModels.Common;
using System;

public class TextTransition : MonoBehaviour
{
    public float FadeInDelay;
    public float FadeOutDelay;

    public float FadeInTime = .5F;
    public float FadeOutTime = .5F;

    public string text;
    public Text textObject;

    private bool m_isFadingOut;
    private bool m_isFadingIn;

    public bool FadeChildren;

    private bool m_firstRun;

    void Start()
    {
        m_firstRun = true;
        if (FadeChildren)
        {
            RecurseChildren(gameObject, 0);
        }

    }

    void Update()
    {
        if (!m_isFadingOut && HasTextChanged())
        {
            // Alpha goes to 0 and the new string is written at once, so the first text fades in
            // without a fade-out.
            if (m_firstRun)
            {
                m_firstRun = false;
                FadeUpdate(0);
                FadeOutComplete();
            }
            else
            {
                BeginFadeOut();
            }
        }
    }

    private bool HasTextChanged()
    {
        if (textObject.text == text)
            return false;

        // Null and empty count as the same text, so switching between them starts no transition.
        if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(textObject.text))
            return false;

        return true;
    }

    void BeginFadeIn()
    {
        m_isFadingIn = true;
        m_isFadingOut = false;

        iTween.ValueTo(textObject.gameObject, iTween.Hash(
        "from", textObject.color.a,
        "to", 1f,
        "time", FadeInTime,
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

        iTween.ValueTo(textObject.gameObject, iTween.Hash(
        "from", textObject.color.a,
        "to", 0f,
        "time", FadeOutTime,
        "onupdatetarget", gameObject, //This Object
        "onupdate", "FadeUpdate",
        "oncompletetarget", gameObject, //This Object
        "oncomplete", "FadeOutComplete"
        ));
    }

    public void FadeUpdate(float newValue)
    {
        textObject.color = new Color(textObject.color.r, textObject.color.g, textObject.color.b, newValue);

        if (FadeChildren)
        {
            RecurseChildren(textObject.gameObject, newValue);
        }
    }

    private void RecurseChildren(GameObject parent, float newValue)
    {
        // Every descendant needs a CanvasRenderer, because GetComponent returns null otherwise and
        // SetAlpha then throws.
        foreach (Transform element in parent.transform)
        {
            element.GetComponent<CanvasRenderer>().SetAlpha(newValue);
            RecurseChildren(element.gameObject, newValue);
        }
    }

    public void FadeInComplete()
    {
        m_isFadingIn = false;
    }

    public void FadeOutComplete()
    {
        m_isFadingOut = false;
        textObject.text = text;
        StartCoroutine(TextFadeInDelay());
    }

    IEnumerator TextFadeInDelay()
    {
        yield return new WaitForSeconds(FadeInDelay);
        // If text changed during the delay, the fade-in is skipped; Update then fades out from
        // alpha 0 before the newer string is written.
        if (textObject.text == text)
            BeginFadeIn();
    }
}
