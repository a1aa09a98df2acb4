/*
 * Hides its own object on the first primary-button press or tap.
 */
using UnityEngine;

public class HideOnTap : MonoBehaviour {


	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) 
		{
			gameObject.SetActive (false);
		}
	}
}
