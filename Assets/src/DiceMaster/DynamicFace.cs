/*
 * Lets a dice face GameObject change its displayed picture by handing a sprite to its assigned
 * SpriteRenderer.
 */
namespace DiceMaster{
    using UnityEngine;

    /// <summary>
    /// A component to use on a GameObject to represent a dice face.
    /// </summary>
    public class DynamicFace : MonoBehaviour {
		/// <summary>
		/// A sprite renderer to be used when a sprite is set.
		/// </summary>
		public SpriteRenderer sr;

        /// <summary>
        /// Sets the sprite of the <see cref="DynamicFace"/>
        /// </summary>
        /// <param name="sprite">The <see cref="Sprite"/> to use.</param>
		public void SetSprite(Sprite sprite){
			// sr must be assigned first; passing null clears the face's picture.
			sr.sprite = sprite;
		}
    } // class DynamicFace
} // namespace DiceMaster
