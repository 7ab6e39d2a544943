using UnityEngine;

/**
 * handler for loading tips in loading screen
 */
public class LoadingTips : MonoBehaviour {
	
	public string[] tips;
	
	/**
	 * called when loading screen is displaying
	 */
	void OnEnable() {
		UILabel label = gameObject.GetComponent<UILabel>();
		// Tips written in the inspector contain a literal backslash-n, which becomes a real line
		// break here. tips must not be empty.
		label.text = tips[Random.Range(0, tips.Length)].Replace("\\n", "\n");
	}
}
