/*
 * Shows a die result in a UI Text, clearing it on Awake; both entry points log an error and return
 * when textUI is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour {
	public Text textUI;

	public void Awake (){
		if (textUI == null){
			Debug.LogError ("Please assign the textUI property of ResultUI");
			return;
		}
		textUI.text = string.Empty;
	}

	public void HandleResult (int v) {
		if (textUI == null){
			Debug.LogError ("Please assign the textUI property of ResultUI");
			return;
		}
		textUI.text = "You rolled a " + v + "!";
	}
}
