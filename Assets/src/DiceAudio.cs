/*
 * On every collision, sets the Wwise material switch to plastic when the other object is tagged
 * Die and to felt/wood otherwise, then posts a full-strength impact sound.
 */
using UnityEngine;

public class DiceAudio : MonoBehaviour {
	void OnCollisionEnter(Collision other) {
		if (other.transform.CompareTag ("Die")) {
			AkSoundEngine.SetSwitch ("material_type", "plasticDie", gameObject);
		} else {
			AkSoundEngine.SetSwitch ("material_type", "feltWood", gameObject);
		}
		AkSoundEngine.SetRTPCValue ("dice_impact_strength", 100f, gameObject);
		AkSoundEngine.PostEvent ("Play_dice_single_impact", gameObject);
	}
}
