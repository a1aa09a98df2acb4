/*
 * Is a ScriptableObject, so each die shape is stored as an asset that several dice can share. It
 * carries no logic, only the face count, per-face data, pip size and stretch defaults, face
 * distance, vertex count, numbering flags and pip radius.
 */
using UnityEngine;

namespace DiceMaster{
	/// <summary>
	/// A class to store the shape definition of the dice used in asset.
	/// </summary>
	public class DiceDefinition : ScriptableObject {
		/// <summary>
		/// The number of faces this dice has.
		/// </summary>
		public int numberOfFaces = 6;
		/// <summary>
		/// The information about each face on this dice.
		/// </summary>
		public FaceData[] faces;

		/// <summary>
		/// The default pips size for this dice. This will be applied to faces that don't override it.
		/// </summary>
		public float defaultPipsSize = 1.0f;
		/// <summary>
		/// The default pips stretch for this dice. This will be applied to faces that don't override it.
		/// </summary>
		public float defaultPipsStretch = 1.0f;

		/// <summary>
		/// The distance between each face and the center of the dice.
		/// </summary>
		public float faceDistance = 1.0f;

		/// <summary>
		/// The number of vertices in each face.
		/// </summary>
		public int verticesNumber = 3;

		public bool sixAndNineBars = false;
		/// <summary>
		/// Whether or not to replace 10 values with 0.
		/// </summary>
		public bool zeroInsteadOfTen = false;

		public bool pipsAtVertices = false;

		/// <summary>
		/// Radius of the pips.
		/// </summary>
		public int pipsRadius = 170;
	}
}
