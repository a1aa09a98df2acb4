/*
 * Shows floating text for changes to one character attribute, chosen by attributeKey, and merges
 * changes that arrive close together into one number. Each change is added to m_accumulatedChange,
 * and a single coroutine, guarded by m_changeQueued, waits 0.05 seconds, floats the total and
 * resets it. The listener stays registered from Start to OnDestroy, so changes keep accumulating
 * while the object is inactive and OnEnable floats them when it is active again.
 */
using Assets.Scripts.BaseClass;
using NortaTec.Adventures.Data.AdventureModels;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using NortaTec.Adventures.Data;

public class AttributeTextVisual : FloatTextVisualBase
{
    public string attributeKey;

    /// <summary>
    /// Sum of changes not yet shown. For example, +2 then -5 within the delay float as -3, while +4
    /// then -4 add up to 0 and float nothing.
    /// </summary>
    float m_accumulatedChange = 0f;
    bool m_changeQueued = false;

    void Start ()
    {
        NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AttributeUpdated.AddListener(AttributeUpdated);
	}

    private void OnDestroy()
    {
        NortaTec.Adventures.Data.AdventureSignals.CharacterSignals.AttributeUpdated.RemoveListener(AttributeUpdated);
    }

    /// <summary>
    /// Zero changes are ignored so they never start a coroutine.
    /// </summary>
    void AttributeUpdated(Character character, AdventureAttribute attribtue, float change)
    {
        if (attribtue.Key == attributeKey)
        {
            if (change != 0)
            {
                m_accumulatedChange += change;
                BeginFloatText();
            }
        }
    }

    private void OnEnable()
    {
        // Disabling stopped any delayed float text, so a queued change can be shown again.
        m_changeQueued = false;
        if (m_accumulatedChange != 0)
        {
            Debug.Log("Float Text on Enabled");
            BeginFloatText();
        }
    }
    
    /// <summary>
    /// StartCoroutine needs an active object, and the flag stops a second coroutine while one is
    /// waiting. Either way the change stays in the accumulator for the running coroutine or for
    /// OnEnable.
    /// </summary>
    void BeginFloatText()
    {
        if (!m_changeQueued && gameObject.activeInHierarchy)
        {
            StartCoroutine(FloatTextDelayed());
        }
        else
        {
            Debug.Log("Could not float text");
        }
    }

    IEnumerator FloatTextDelayed()
    {
        m_changeQueued = true;

        yield return new WaitForSeconds(0.05f);

        if (m_accumulatedChange != 0)
        {
            FloatText(m_accumulatedChange);
        }
        // The total is reset even when it was zero, and the flag is cleared so the next change
        // starts a new delay.
        m_accumulatedChange = 0f;
        m_changeQueued = false;
    }
}
