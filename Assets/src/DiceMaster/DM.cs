/*
 * Exposes DiceConfig.Instance through the static DM.Config property, so callers write DM.Config
 * instead of reaching for the singleton.
 */
using UnityEngine;

namespace DiceMaster {
	/// <summary>
	/// A shortcut class to access some of the singletons in the asset.
	/// </summary>
	public static class DM {

		/// <summary>
		/// The current configuration used by the asset.
		/// </summary>
		public static DiceConfig Config {
			get { 
				return DiceConfig.Instance;
			}
		}
	} // class DM
} // namespace DiceMaster
