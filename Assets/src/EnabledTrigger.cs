/*
 * Treats a set of components as one switch. Writing sets each enabled flag; reading needs every
 * one active and enabled.
 */
using UnityEngine;
using System.Linq;

public class EnabledTrigger : MonoBehaviour
{
	public MonoBehaviour[] ComponentsToEnable;

	public bool Enabled
	{
		get
		{ 
			 // An empty array reads as true.
			 return ComponentsToEnable.All(t => t.isActiveAndEnabled);
		}
		set
		{
			foreach (var monoBehaviour in ComponentsToEnable)
			{
				monoBehaviour.enabled = value;
			}
		}
	}
}
