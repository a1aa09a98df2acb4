/*
 * Shows floating text for changes to one attribute. While alive it listens to a view-wide signal
 * and passes on nonzero changes whose key matches attributeKey.
 */
using UnityEngine;
using Assets.Scripts.BaseClass;
using Assets.Signals;
using NortaTec.Adventures.Signals;

namespace Assets.Scripts
{
	public class FloatTextVisual : FloatTextVisualBase
	{
		public string attributeKey;

		private void Start()
		{
			ViewSignals.FloatValueText.AddListener(AttributeUpdated);
		}

		private void OnDestroy()
		{
			ViewSignals.FloatValueText.RemoveListener(AttributeUpdated);
		}

		private void AttributeUpdated(string key, float change)
		{
			// Zero changes are dropped, so nothing floats when the value is unchanged.
			if (attributeKey == key && change != 0)
			{
				FloatText(change);
			}
		}
	}
}
