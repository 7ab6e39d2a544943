/*
 * A pooled hint that shows its message whenever it is taken from the pool via setUsed; while in
 * game, FixedUpdate frees it again on the next physics step.
 */
using UnityEngine;

public class MessageSpawner : Spawnable
{
    public GameObject messageIcon;
    public string message;
    public float length;

    public override void setUsed()
    {
        base.setUsed();
        MessageHandler.CreateMessage(message, messageIcon, length);
    }

    public override void freeObject()
    {
        base.freeObject();
    }

    void Start()
    {
        init();
        gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        if (InGameGuiHandler.getGameState() == InGameGuiHandler.GameState.inGame)
        {
            if (getUsed())
            {
                freeObject();
            }
        }
    }

}
