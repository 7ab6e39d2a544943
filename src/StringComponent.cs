/*
 * Holds one editable string on a GameObject for other code to read.
 */
using UnityEngine;

public class StringComponent : MonoBehaviour {
	public string text;
}
