/*
 * Starts arena waves one after another from the shared ObjectiveHandler state. Update checks once
 * per second. When no objective is active, it launches delayedActivateObjective, which shows the
 * wave number, activates the current objective, applies its positive multipliers, triggers the
 * player's MobileTriggerHandler and then advances currentObjective.
 */
using UnityEngine;
using System.Collections;

public class ArenaObjectiveHandler : MonoBehaviour {
    private float timer = 1f;

    // Update is called once per frame
    void Update()
    {
        this.timer -= Time.deltaTime;
        if (this.timer < 0f)
        {
            this.timer = 1f;
            // After the last wave no further one starts.
            if (ObjectiveHandler.activeObjectives.Count == 0 && ObjectiveHandler.currentObjective < ObjectiveHandler.objectives.Count)
            {
                // The coroutine needs 1.2 s before the objective becomes active; the 3 s wait
                // stops Update from launching a second coroutine for the same wave in the
                // meantime.
                this.timer = 3f;
                StartCoroutine(this.delayedActivateObjective());
            }
        }
    }

    public IEnumerator delayedActivateObjective()
    {
        yield return new WaitForSeconds(0.2f);

        if (ObjectiveHandler.arenaWave != null)
        {
            // Shows the wave number counted from one: currentObjective 0 displays 1.
            ObjectiveHandler.arenaWave.transform.Find("Center").Find("Label").GetComponent<UILabel>().text = (ObjectiveHandler.currentObjective + 1).ToString();
            ObjectiveHandler.arenaWave.GetComponent<Animator>().enabled = true;
            ObjectiveHandler.arenaWave.GetComponent<Animator>().Play(0);
        }
        yield return new WaitForSeconds(1f);

        ObjectiveHandler.activateObjective(ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].name);
        // A multiplier of 0 or below leaves the world's current value in place.
        if (ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].HPMultiplier > 0f) { ObjectiveHandler.worldProperty.customHPMultiplier = ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].HPMultiplier; }
        if (ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].ScoreMultiplier > 0f) { ObjectiveHandler.worldProperty.customScoreMultiplier = ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].ScoreMultiplier; }
        if (ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].DamageMultiplier > 0f) { ObjectiveHandler.worldProperty.customDamageMultiplier = ObjectiveHandler.objectives[ObjectiveHandler.currentObjective].DamageMultiplier; }
        World.player.GetComponent<MobileTriggerHandler>().trigger(ObjectiveHandler.objectives[ObjectiveHandler.currentObjective]);

        // Advances only after triggering; Update starts no wave past the end of the list.
        ObjectiveHandler.currentObjective += 1;
    }

}
