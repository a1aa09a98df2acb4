using UnityEngine;

namespace DiceMaster {
    /// <summary>
    /// Holds data for each side of the dice.
    /// </summary>
    [System.Serializable]
    public class FaceData {
        /// <summary>
        /// The number this face should be assigned to.
        /// </summary>
        public int value;
        /// <summary>
        /// The direction that points from the center of the dice to the center of this face.
        /// </summary>
        public Vector3 direction;

        /// <summary>
        /// The position on the UV map that corresponds to the center of the face.
        /// </summary>
        public Vector2 uvFaceCenter;
        /// <summary>
        /// The default orientation of the face.
        /// </summary>
        public float defaultOrientation;
        /// <summary>
        /// The weight of this dice face.
        /// </summary>
        public float weight = 0.0f;
        /// <summary>
        /// Override pips size for this face only.
        /// </summary>
        public float pipSize = 1.0f;
        /// <summary>
        /// Override pips stretch for this face only.
        /// </summary>
        public float pipStretch = 1.0f;
    } // class FaceData
} // namespace DiceMaster
