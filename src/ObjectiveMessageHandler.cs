/*
 * Places and animates one objective label cloned by ObjectiveHandler.activateObjective. Each frame
 * it asks ObjectiveHandler to recompute line offsets and slides the label toward its slot, 21
 * units per line. After setCompleted it lightens the label's gradient for four seconds, then
 * removes the objective from the active list and destroys itself.
 */
using UnityEngine;

public class ObjectiveMessageHandler : MonoBehaviour {

    /// <summary>
    /// Line offset from the top; the target y is -msgIndex * 21.
    /// </summary>
    float msgIndex;
    bool changed = false;

    /// <summary>
    /// Index into ObjectiveHandler.objectives, set by setStart; it stays -1 until then.
    /// </summary>
    int objectiveIndex = -1;
    bool firstTime = true;

    /// <summary>
    /// Seconds until removal. A value of 0 or below means the label is not completing; setCompleted
    /// sets it to 4.
    /// </summary>
    float destroyTimer = -1;

    void Start()
    {
    
    }

	void Update () {
        // Runs with calcActive false, so a completed label keeps its slot while it fades, and the
        // labels below it move up only after it is removed.
        ObjectiveHandler.recalculateLines(false);
        if (destroyTimer > 0)
        {
            destroyTimer -= Time.deltaTime;

            gameObject.GetComponent<UILabel>().gradientBottom = new Color(gameObject.GetComponent<UILabel>().gradientBottom.r + Time.deltaTime, gameObject.GetComponent<UILabel>().gradientBottom.g + Time.deltaTime, gameObject.GetComponent<UILabel>().gradientBottom.b + Time.deltaTime);

            if (destroyTimer <= 0)
            {
                ObjectiveHandler.inactiavateObjective(objectiveIndex);
                GameObject.Destroy(gameObject);
            }
        }
        else
        {
            if (firstTime)
            {
                // On its first frame the label snaps straight to its slot at x 100 instead of
                // sliding there.
                transform.localPosition = new Vector3(100, -msgIndex * 21, 0);
                firstTime = false;
            }
        }

        if (changed)
        {
            // Moves at most 2 units per frame, so going from y 0 to a target of -42 takes 21
            // frames. changed clears only once y equals the target exactly.
            float yPos = (-msgIndex * 21);
            if (transform.localPosition.y < yPos)
            {
                transform.localPosition = new Vector3(100, transform.localPosition.y + Mathf.Clamp(yPos - transform.localPosition.y, 0, 2), 0);
            }
            else
                if (transform.localPosition.y > yPos)
                {
                    transform.localPosition = new Vector3(100, transform.localPosition.y - Mathf.Clamp(transform.localPosition.y - yPos, 0, 2), 0);
                }
                else
                {
                    changed = false;
                }
        }
	}

    public void setStart(float value, int index)
    {
        msgIndex = value;
        changed = true;
        objectiveIndex = index;
    }

    public void setMsgIndex(float value)
    {
        msgIndex = value;
        changed = true;
    }

    public void setCompleted()
    {
        TweenScale tweenScale = gameObject.AddComponent<TweenScale>();
        tweenScale.to = new Vector3(1.1f, 1.1f, 1.1f);
        tweenScale.duration = 3;


        TweenAlpha tweenAlphaEnd = gameObject.AddComponent<TweenAlpha>();
        tweenAlphaEnd.from = 1;
        tweenAlphaEnd.to = 0;
        tweenAlphaEnd.duration = 1;
        tweenAlphaEnd.delay = 3;
        tweenAlphaEnd.Play();

        TweenRotation tweenRot = gameObject.AddComponent<TweenRotation>();
        tweenRot.from = transform.localEulerAngles;
        tweenRot.to = transform.localEulerAngles + new Vector3(0, 0, -1);
        tweenRot.style = UITweener.Style.PingPong;

        GameObject check = gameObject.transform.FindChild("Scaler").transform.FindChild("checkmark").gameObject;
        NGUITools.SetActive(check, true);  
        Vector3 checkPosition = check.transform.localPosition;
        // Drops the checkmark by 1.5 times the label height, scaled by the GUI pixel adjustment.
        checkPosition.y = checkPosition.y - (gameObject.GetComponent<UILabel>().height * InGameGuiHandler.GetPixelSizeAdjustment() / 2) * 3;
        check.transform.localPosition = checkPosition;
        destroyTimer = 4;
    }
}
