/*
 * Drives a pooled enemy vehicle that carries its own weapon and AI. Start builds the weapon and
 * AI, then deactivates the object until the pool hands it out. setUsed puts it on team B, hides
 * its wreck parts and re-arms the weapon, and freeObject takes it off the team again.
 * changeToKilled hides the body, shows a "destroyed" child and waits in LateDestroy before freeing
 * it. Without that child it frees at once. simpleFrame runs the AI and turns the weapon smoothly
 * toward each shot.
 */
using UnityEngine;
using System.Collections;

public class Vehicle : Spawnable {
	public GameObject weaponGameObject;
	public HumanAI.humanAIDifficult aiDifficult;
	public Vector3 weaponPosition;
	public bool stopInRange = true;
	public string[] hitAnimations;
	
	protected HumanAI ai;
	protected Weapon weapon;
	
	protected bool isKilled = false;
	protected float prev_shoot_angle;
	protected float magnitude;
	
	protected Animation destroyAnimation;
	
	protected GameObject staticGameObject;
	
	protected byte fadeOut = 255;
	
	void Start(){
		init();
		// Deactivated after init so the pooled instance waits hidden until setUsed.
		gameObject.SetActive(false);
	}

	public void rotate(float angle){
		gameObject.transform.localEulerAngles = new Vector3(0,angle,0);
	}
	
	public override void setUsed(){
		base.setUsed();
		Teams.AddToTeam(Teams.TeamBList,gameObject);
		isKilled = false;
		if(destroyedGameObject!=null){
			destroyedGameObject.SetActive(false);
		}
		if(staticGameObject!=null){	
			staticGameObject.SetActive(false);
		}
		weapon.activate(weaponPosition);
		
		
		Tools.SetAudioSource(gameObject.transform,true);
		
		
	}
	
	public override void freeObject(){
		Teams.RemoveFromTeam(Teams.TeamBList,gameObject);
		base.freeObject();
	}
	
	
	public void init(){
		GameObject weaponObject = (GameObject)Instantiate(weaponGameObject);
		
		weapon = weaponObject.GetComponent<Weapon>();
		weapon.init(weaponObject,gameObject,0,Teams.TeamB,null);
		weapon.activate(weaponPosition);
		
		// The AI aims at members of team A.
		ai = HumanAI.GetAI(aiDifficult,gameObject,weaponObject,Teams.TeamAList);
		
		base.init();
		
	}
	
	public override void hit(float hit, Vector3 position, Player hitStarter){
		if(hitAnimations!=null&&hitAnimations.Length>0&&!isKilled){
			// Random.Range with ints excludes the maximum, so the index is always valid; no hit
			// animation plays once the vehicle is killed.
			playAnim(hitAnimations[Random.Range(0,hitAnimations.Length)]);
		}
		base.hit(hit,position,hitStarter);
	}
	
	/// <summary>
	/// Waits for the wreck's animation clip, then polls every 0.1 s until the frame sequence
	/// reaches its last frame. After another 10 s it resets the sequence so reuse starts from frame
	/// 0.
	/// </summary>
	public virtual IEnumerator LateDestroy(){
		if(destroyedGameObject.GetComponent<Animation>()!=null){
			destroyAnimation = destroyedGameObject.GetComponent<Animation>();
			yield return new WaitForSeconds(destroyAnimation.clip.length);
		}   
		if(destroyedGameObject!=null&&destroyedGameObject.GetComponent<MegaCacheOBJ>()!=null){
			destroyedGameObject.GetComponent<MegaCacheOBJ>().animate = true;
			Debug.Log("frame:"+destroyedGameObject.GetComponent<MegaCacheOBJ>().frame);
			Debug.Log("framecnt:"+destroyedGameObject.GetComponent<MegaCacheOBJ>().framecount);
			
			while(destroyedGameObject.GetComponent<MegaCacheOBJ>().frame<destroyedGameObject.GetComponent<MegaCacheOBJ>().framecount-1){
				yield return new WaitForSeconds(0.1f);
			}
		}
		gameObject.collider.enabled = false;
		yield return new WaitForSeconds(10);
		
		if(destroyedGameObject!=null&&destroyedGameObject.GetComponent<MegaCacheOBJ>()!=null){
			destroyedGameObject.GetComponent<MegaCacheOBJ>().time = 0;

			destroyedGameObject.GetComponent<MegaCacheOBJ>().animate = false;
		}
		
		FreeSpawnable();
	}
	
	public override void changeToKilled(){
		Debug.Log("Vehicle.changeToKilled");
		isKilled = true;
		Tools.SetAudioSource(gameObject.transform,false);
		// The wreck parts are looked up here, so FreeSpawnable and LateDestroy use whatever these
		// finds return.
		if(transform.Find("destroyed")!=null){
			destroyedGameObject = transform.Find("destroyed").gameObject;
		}
		if(transform.Find("static")!=null){
			staticGameObject = transform.Find("static").gameObject;
		}	
		if(weapon!=null){
			weapon.deActivate();
		}
		if(this.rigidbody!=null){
			this.rigidbody.useGravity = false;
		}
		Tools.SetRendering(gameObject.transform,false);
		Tools.SetColliders(gameObject.transform,false);
		if(destroyedGameObject!=null){
			destroyedGameObject.SetActive(true);
			StartCoroutine(LateDestroy());
		}
		base.changeToKilled();

		// With no wreck to animate the vehicle is freed at once instead of after LateDestroy.
		if(destroyedGameObject == null){
			Debug.Log("FreeSpawnable");
			FreeSpawnable();
		}
	}
	
	public void simpleFrame(){
		ai.Update();
		
		if(ai.readyForShoot){
			Vector3 oneShootDirection = ai.GetShootDirection();
		
			float world_represent_x = 0 - oneShootDirection.x;
			float world_represent_z = 0 + oneShootDirection.z;
			
			
			// Gives (-270, 90] degrees: shooting along +z gives 0, along -x gives -90.
			float new_shoot_angle = Mathf.Atan2(world_represent_z,world_represent_x) * Mathf.Rad2Deg - 90;
			
			if(new_shoot_angle>90){
				new_shoot_angle-=360;
			}
			
			float angle;
			// Blends 80% old angle with 20% new. When the two lie across the seam, one is moved by
			// 360 first. For example, prev 80 and new -260 gives 80×0.8 + 100×0.2 = 84.
			if(prev_shoot_angle<-180 && new_shoot_angle>0){
				angle = (prev_shoot_angle+360) *0.8f + new_shoot_angle * 0.2f;
			}else if(prev_shoot_angle>0 && new_shoot_angle<-180){
				angle = (prev_shoot_angle) *0.8f + (new_shoot_angle+360) * 0.2f;
			}else{
				angle = (prev_shoot_angle) *0.8f + new_shoot_angle * 0.2f;
			}
			
			
			
			if(angle>90){
				angle-=360;
			}
			weapon.rotate(angle);
			prev_shoot_angle = angle;

			weapon.shot(oneShootDirection);
			weapon.playMuzzle();
		}
	}
	
	public override void FreeSpawnable(){
		// Each freed instance gets a random height from 1000 to 1999, so parked vehicles do not
		// overlap.
		gameObjectInstance.transform.position = new Vector3(1000,1000+Random.Range(0,1000),1000);
		if(this.rigidbody!=null){
			// Undoes what changeToKilled switched off, so the next setUsed gets a working body.
			this.rigidbody.useGravity = true;
			this.rigidbody.isKinematic = false;
		}
		Tools.SetRendering(gameObject.transform,true);
		Tools.SetColliders(gameObject.transform,true);
		if(destroyedGameObject!=null){
			destroyedGameObject.SetActive(false);
		}
		if(staticGameObject!=null){
			staticGameObject.SetActive(false);
		}
		
		base.FreeSpawnable();
	}
	
	protected void playAnim(string animName){
		// Only starts the 0.3 s crossfade if the clip is not already playing, so rapid hits do not
		// restart it.
		if(!gameObject.animation.IsPlaying(animName)){
    		gameObject.animation.CrossFade(animName,0.3f);
		}
	}
}
