using UnityEngine;

/// <summary>
/// Turns a level section on or off by queueing its leaf objects, so changes are spread over frames
/// by SectorManager.
/// </summary>
public class SectorHandler : MonoBehaviour {
    public bool isActive;
    /// <summary>
    /// Hide is ignored until timeSinceLevelLoad passes this value.
    /// </summary>
    public float holdOnTimer = 0;

    // Use this for initialization
    void Start()
    {
        if ( !isActive )
            activateObject(this.gameObject, 2);
    }

    /// <summary>
    /// Mode 0 queues hide, mode 1 queues show, mode 2 disables at once. Objects with more than two
    /// components are treated as leaves and their children are not visited.
    /// </summary>
    private void activateObject(GameObject parent, int mode)
    {
        Component[] comps = parent.GetComponents(typeof(Component));
        if (comps.Length > 2)
        {
            if (mode == 0)
            {
                // Removing from the opposite queue stops a pending show from undoing this hide,
                // and the other way round.
                SectorManager.deActivateQueue.Add(parent.gameObject);
                SectorManager.activateQueue.Remove(parent.gameObject);
            }
            if (mode == 1)
            {
                SectorManager.activateQueue.Add(parent.gameObject);
                SectorManager.deActivateQueue.Remove(parent.gameObject);
            }
            if (mode == 2)
                parent.SetActive(false);
            return;
        }
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            activateObject(parent.transform.GetChild(i).gameObject, mode);
        }
    }

    public void Show()
    {
        if (!isActive)
        {
            activateObject(this.gameObject, 1);
            isActive = true;
        }
    }

    public void Hide()
    {
        if (isActive && holdOnTimer < Time.timeSinceLevelLoad)
        {
            activateObject(this.gameObject, 0);
            isActive = false;
        }
    }
}
