// Stand-in for the NGUI UI kit: UIDrawCall, NGUI's batched meshes; nothing is drawn here, so there is nothing to free.
using UnityEngine;

public class UIDrawCall : MonoBehaviour {
	// Frees every batched mesh (none exist without rendering).
	public static void ReleaseAll() {
	}
}
