/*
 * Pressing R or left-clicking retriggers the Thrower and Spinner on this object; Start turns off
 * their auto-destroy so they can be triggered again.
 */
using UnityEngine;
using DiceMaster;

public class Roller : MonoBehaviour
{
	Spinner spinner;
	Thrower thrower;
	
	void Start()
	{
		spinner = GetComponent<Spinner>();
		thrower = GetComponent<Thrower>();
		
		if(spinner) spinner.autoDestroy = false;
		if(thrower) thrower.autoDestroy = false;
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.R) || Input.GetMouseButtonDown(0))
		{
			if(thrower)
			    thrower.Trigger(null);
			if(spinner)
			    spinner.Trigger(null);
		}
	}
}
