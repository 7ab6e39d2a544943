/*
 * Streams scene content in and out along z. Each child of the "Sectors" object carries a
 * SectorHandler and covers a 75-unit band. When the position enters a new band, checkSector hides
 * all sectors but the current one and its two neighbours and shows those three. The SectorHandlers
 * then fill the two public queues, and each checkSector call drains up to speed objects from each
 * queue. With no "Sectors" object the manager stays inactive; reset rescans the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public  static class SectorManager
{
    private static SectorHandler[] sectorHandlers;
    private static int sectorDistance = 75;
    private static int currSector = -1;
    public static List<GameObject> activateQueue = new List<GameObject>();
    public static List<GameObject> deActivateQueue = new List<GameObject>();
    private static bool isActive = false;

    static SectorManager()
    {
        init();
    }
	private static void init()
    {

        if (GameObject.Find("Sectors") == null)
        {
            isActive = false;
            return;
        }
        isActive = true;
        // Array order follows child order; a child without a SectorHandler leaves a null entry.
        sectorHandlers = new SectorHandler[GameObject.Find("Sectors").transform.childCount];
        for (int i = 0; i < GameObject.Find("Sectors").transform.childCount; i++)
        {
            sectorHandlers[i] = GameObject.Find("Sectors").transform.GetChild(i).GetComponent<SectorHandler>();
        }

        currSector = -1;
	}

    public static void reset()
    {
        init();
    }

    public static void checkSector(Vector3 position, int speed)
    {
        if (!isActive)
            return;

        // Example: z = 160 gives floor(2.13) = 2.
        int sector = (int)Mathf.Floor(position.z / sectorDistance);
        // Moving forward, or back by two or more bands, triggers a refresh; stepping back one band
        // does not, since that band was already shown as a neighbour. currSector starts at -1, so
        // the first call at band 0 or above refreshes.
        if (sector > currSector || sector < currSector-1)
        {
            // Example: at sector 3, sectors 0 and 1 are hidden, 2 to 4 are shown and 5 onward are
            // hidden.
            for (int i = 0; i < sector-1; i++)
            {
                sectorHandlers[i].Hide();
            }
            for (int i = sector + 1; i < sectorHandlers.Length; i++)
            {
                sectorHandlers[i].Hide();
            }
            sectorHandlers[sector].Show();
            if (sector > 0)
                sectorHandlers[sector - 1].Show();
            if(sector<sectorHandlers.Length-1)
                sectorHandlers[sector + 1].Show();
            currSector = sector;
        }

        if (activateQueue.Count > 0)
        {
            for (int i = 0; i < speed; i++)
            {
                if (activateQueue.Count > 0)
                {
                    // Destroyed (null) or already active objects are dropped without a change.
                    if (activateQueue[0] != null && activateQueue[0].activeSelf == false)
                    {
                        activateQueue[0].SetActive(true);
                    }
                    activateQueue.RemoveAt(0);
                }
                else break;
            }
        }

        if (deActivateQueue.Count > 0)
        {
            for (int i = 0; i < speed; i++)
            {
                if (deActivateQueue.Count > 0)
                {
                    if (deActivateQueue[0] != null)
                    {
                        deActivateQueue[0].SetActive(false);
                    }
                    deActivateQueue.RemoveAt(0);
                }
                else break;
            }
        }
    }
}
