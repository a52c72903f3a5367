/*
 * Holds per-brick identifiers: a design ID string, a material ID and a pre-rotated flag.
 */
namespace LEGO {
	using UnityEngine;

	public class BrickInfo : MonoBehaviour {

		public string designId;
		public int materialId;
		public bool preRotated;
	}
}
