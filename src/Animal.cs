/*
 * Runs a pooled enemy creature on team B. setUsed adds it to TeamBList and freeObject removes it,
 * and both clear isKilled. While it is alive, hits play a random hit animation, and FixedUpdate
 * picks an idle or a fleeing clip from hp. changeToKilled acts once per life: it turns off the
 * collider and starts LateKilled, which plays a death clip, lowers fadeOut over about 12.7 s and
 * then frees the object.
 */
using UnityEngine;
using System.Collections;

public class Animal : Spawnable
{
    public GameObject weaponGameObject;
    public GameObject secondWeaponGameObject;
    public HumanAI.humanAIDifficult aiDifficult;
    private HumanAI ai;
    private Weapon weapon;
    private SecondWeapon secondWeapon;

    public string[] hitAnimations;
    private bool isKilled = false;
    private bool useSecondWeapon = false;
    private byte fadeOut = 255;
	
	public override void setUsed(){
        base.setUsed();
        Teams.AddToTeam(Teams.TeamBList, this.gameObject);
        isKilled = false;
	}

    public override void freeObject()
    {
        Teams.RemoveFromTeam(Teams.TeamBList, this.gameObject);
        isKilled = false;
        base.freeObject();
    }

	// Use this for initialization
	void Start () {
        // init runs before deactivation, so the object starts inactive.
        init();
        this.gameObject.SetActive(false);
	}

    public override void hit(float hit, Vector3 position, Player hitStarter)
    {
        // Skipped once the creature is killed, so a hit cannot replace the death clip.
        // Random.Range with ints excludes the upper bound, so the index stays in range.
        if (this.hitAnimations != null && this.hitAnimations.Length > 0 && !this.isKilled)
        {
            this.playAnim(this.hitAnimations[Random.Range(0, this.hitAnimations.Length)]);
        }
        base.hit(hit, position, hitStarter);
    }

    public override void changeToKilled()
    {
        // The guard makes repeated kill calls start only one LateKilled coroutine.
        if (!this.isKilled)
        {
            this.isKilled = true;
            this.gameObject.collider.enabled = false;
            StartCoroutine(LateKilled());
            base.changeToKilled();
        }
    }

    public override void FreeSpawnable()
    {
        this.collider.enabled = true;
        base.FreeSpawnable();
    }

    protected void playAnim(string animName)
    {
        // A clip that is already playing is not restarted, because FixedUpdate requests the same
        // clip on every step.
        if (!this.gameObject.animation.IsPlaying(animName))
        {
            this.gameObject.animation.CrossFade(animName, 0.3f);
        }
    }

    IEnumerator LateKilled()
    {
        if (this.killedAnimations != null && this.killedAnimations.Length > 0)
        {
            
            string killedAnimation = this.killedAnimations[Random.Range(0, this.killedAnimations.Length)];
            this.playAnim(killedAnimation);
            Debug.Log("killed anim:" + killedAnimation + ", legth:" + this.gameObject.animation[killedAnimation].clip.length);
            yield return new WaitForSeconds(this.gameObject.animation[killedAnimation].clip.length);
            this.gameObject.collider.enabled = false;
            // 127 steps of 2 take fadeOut from 255 down to 1, one step every 0.1 s.
            for (int i = 0; i < 127; i++)
            {
                if (this.fadeOut > 1) { this.fadeOut -= 2; }
                yield return new WaitForSeconds(0.1f);
            }
            this.FreeSpawnable();
        }
        else
        {
            this.FreeSpawnable();
        }
    }
	
	void FixedUpdate () {
        if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
        {
            if (this.getUsed() && !this.isKilled)
            {
                if (this.hp > 4)
                {
                    this.playAnim("animals_chicken_idle_01");
                }
                else
                {
                    this.playAnim("animals_chicken_runningwild_01");
                }
            }
        }
    }

}
