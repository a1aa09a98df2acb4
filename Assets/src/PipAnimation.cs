/*
 * Pulses and spins the object once triggered. Its scale grows from the starting scale to twice it
 * and back every two seconds, while it turns 360 degrees per second about its forward axis.
 */
using System.Collections;

using UnityEngine;

public class PipAnimation : MonoBehaviour {
    public void Trigger () {
        StartCoroutine (AnimateCO ());
    }

    IEnumerator AnimateCO () {
        var t = 0.0f;
        var startingLocalScale = transform.localScale;
        while (true) {
            t += Time.deltaTime;
            var pingPong = Mathf.PingPong (t, 1.0f);
            transform.localScale = startingLocalScale * (1.0f + pingPong);
            transform.Rotate (Vector3.forward, Time.deltaTime * 360.0f);
            yield return null;
        }
    }
}
