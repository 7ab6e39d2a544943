/*
 * Reports an objective event once to the tutorial object through SendMessage("Triggered") with the
 * objective name, a parent name and the collider name. Plain triggers report on entry or when
 * disabled. Triggers marked spawnableTrigger instead poll the hp of their Soldier or Automobil and
 * report once it reaches 0. The sent flag allows only one report.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
	public string objectiveName;
	public bool spawnableTrigger; 
	private bool sent;
	/// <summary>
	/// The message goes to the grandparent, i.e. the object holding the wave children.
	/// </summary>
	private void OnTriggerEnter(Collider collider){
		if(spawnableTrigger) return;
		if(sent) return;
		sent = true;
		string[] param = new string[3];
		param[0] = objectiveName;
		param[1] = gameObject.transform.parent.gameObject.name;
		param[2] = collider.gameObject.name;
		gameObject.collider.enabled = false;
		gameObject.transform.parent.gameObject.transform.parent.gameObject.SendMessage("Triggered",param);
		
	}
	
	/// <summary>
	/// Disabling without an earlier report still counts as completion; DontRequireReceiver avoids
	/// an error when no receiver exists.
	/// </summary>
	private void OnDisable(){
		if(spawnableTrigger) return;
		if(sent) return;
		Debug.Log("gameObj:"+gameObject.name+"...OnDisable");
		sent = true;
		string[] param = new string[3];
		param[0] = objectiveName;
		param[1] = gameObject.transform.parent.gameObject.name;
		param[2] = collider.gameObject.name;
		gameObject.transform.parent.gameObject.transform.parent.gameObject.SendMessage("Triggered",param, SendMessageOptions.DontRequireReceiver);
	}
	
	private void Update(){
		if(sent)return;
		if(!spawnableTrigger)return;
		bool trigger = false;
		
		// Either component reaching hp ≤ 0 counts as a kill.
		Soldier s = gameObject.GetComponent<Soldier>();
		if(s!=null && s.hp <= 0f){
			trigger = true;
		} 
		
		Automobil a = gameObject.GetComponent<Automobil>();
		if(a!=null && a.hp <= 0f){
			trigger = true;
		} 
		
		if(trigger){
			
			sent = true;
			string[] param = new string[3];
			param[0] = objectiveName;
			param[1] = GameObject.Find("Tutorial").gameObject.name;
			param[2] = collider.gameObject.name;
			
			GameObject.Find("Tutorial").gameObject.SendMessage("Triggered",param); 
		}
		
	}
}
