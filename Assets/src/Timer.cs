using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Raises Fired once after time seconds of frame time, or at every interval when repeat is set.
/// </summary>
public class Timer : MonoBehaviour
{
    public UnityEvent Fired = new UnityEvent(); 

    public float time;
    public bool repeat;
    public float elapsedTime;
    private bool m_hasFired;

    // Use this for initialization
    private void Start()
    {
        elapsedTime = 0;
    }

    // Update is called once per frame
    private void Update()
	{
        if (repeat||!m_hasFired)
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime > this.time)
			{
			    OnFired();
                m_hasFired = true;
				// Resetting to 0 drops the overshoot: with time 1 and frames of 0.6 s, it fires at
				// 1.2 and starts counting again from 0.
				elapsedTime = 0;
			}
        }
	}

    private void OnFired()
    {
        this.Fired.Invoke();
    }
}
