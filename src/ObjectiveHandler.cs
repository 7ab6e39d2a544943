/*
 * Keeps a level's objectives in static lists and drives their on-screen labels and a timed banner
 * message. init must run first: it clears all state, pools the indicator effect, finds the UI
 * objects and parses the world's XML objective file into objectives. activateObjective moves an
 * objective into activeObjectives and clones a label, whose ObjectiveMessageHandler places it
 * using line offsets from recalculateLines. incObjective counts progress and marks completion, and
 * the label's completion animation later calls inactiavateObjective. The same Objectives_prefab
 * object is both the label template and the banner, and showMessage and UpdateFrame share
 * showMessageTimer to time that banner out.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;


public static class ObjectiveHandler
{

    /// <summary>
    /// One parsed objective. value is progress and counter is the target; it counts as complete
    /// once value reaches counter. active turns false on completion, and incObjective then skips
    /// it.
    /// </summary>
    public class Objective
    {
        public string name;
        public string desc;
        public int value;
        public int counter;
        /// <summary>
        /// Line count of desc; it sets how far down the following labels sit.
        /// </summary>
        public int numberOfLines;
        public GameObject labelGameObject;
        public bool active = true;
        /// <summary>
        /// Scene object names whose Building component is switched to destroyed when the objective
        /// completes.
        /// </summary>
        public List<string> destroyItem = new List<string>();
        /// <summary>
        /// While parsing, each spawn's count is added to counter.
        /// </summary>
        public List<Spawn> spawns = new List<Spawn>();
        public float HPMultiplier = 1.0f;
        public float DamageMultiplier = 1.0f;
        public float ScoreMultiplier = 1.0f;
    }

    public static List<ObjectiveHandler.Objective> objectives = new List<Objective>();
    public static List<ObjectiveHandler.Objective> activeObjectives = new List<Objective>();
    /// <summary>
    /// Sum of numberOfLines over the labels placed so far. recalculateLines rebuilds it, and
    /// activateObjective uses it as the start offset for a new label.
    /// </summary>
    public static int currNoLines = 0;
    public static GameObject indicator;
    public static GameObject objectiveMessage;
    public static GameObject objectiveParent;
    private static TypewriterEffect typeWriterEffect;

    private static TweenAlpha tweenAlphaBegin;
    private static TweenAlpha tweenAlphaEnd;
    private static TweenScale tweenScale;
    /// <summary>
    /// Seconds left for the banner. UpdateFrame counts it down and hides the banner at zero or
    /// below.
    /// </summary>
    private static float showMessageTimer = 0;
    public static int currentObjective = 0;

    public static GameObject arenaWave;

    public static WorldProperty worldProperty;

    public class Spawn
    {
        public string prefabName;
        public int count;
    }

    /// <summary>
    /// Clears the lists and the UI references but not worldProperty or currentObjective. Label and
    /// message calls need init again afterwards, because they dereference objectiveMessage and
    /// objectiveParent.
    /// </summary>
    public static void reset()
    {
        indicator = null;
        objectives.Clear();
        activeObjectives.Clear();
        objectiveMessage = null;
        objectiveParent = null;
    }

    public static void getIndicatorResource()
    {
        indicator = (GameObject)ResourceHandler.Load("Prefabs/Particles/p_objective_indicator_01", "prefab");
        PoolHandler.PoolObject(indicator, 35);
    }

    /// <summary>
    /// The lists are cleared before parsing, so calling init again does not duplicate objectives.
    /// </summary>
    public static void init(WorldProperty worldProperty)
    {

        currentObjective = 0;
        objectives.Clear();
        activeObjectives.Clear();
        // indicator is nulled just before the check, so every init reloads the indicator and pools
        // it again.
        indicator = null;

        if (indicator == null)
        {
            getIndicatorResource();
        }

        // The chain throws if any object on the path UI Root/Panel/LeftTopAnchor is missing.
        objectiveMessage = GameObject.Find("UI Root").transform.FindChild("Panel").transform.FindChild("LeftTopAnchor").transform.FindChild("Objectives_prefab").gameObject;
        objectiveParent = GameObject.Find("UI Root").transform.FindChild("Panel").transform.FindChild("LeftTopAnchor").transform.FindChild("Objectives").gameObject;
        
        ObjectiveHandler.worldProperty = worldProperty;

        TextAsset asset = (TextAsset)ResourceHandler.Load("Prefabs/Objectives/" + worldProperty.ObjectiveFileName, "xml");
        XmlReader xml;

        xml = new XmlTextReader(new System.IO.StringReader(asset.text));

        ObjectiveHandler.Objective parseObjective = null;
        // Streaming parse. parseObjective is the objective whose tag is open: desc, counter,
        // destroyItem and spawn elements write into it, and it is added to objectives only at its
        // end tag. These elements must therefore sit inside an objective element.
        while (xml.Read())
        {
            // The same name appears on the start and the end tag. An empty-element objective tag
            // yields no end tag, so it would never be added.
            if (xml.Name == "objective")
            {
                if (xml.IsStartElement())
                {
                    parseObjective = new Objective();
                    parseObjective.name = xml.GetAttribute("name");

                    // An absent attribute keeps the default multiplier of 1.0.
                    string HPMultiplierST = xml.GetAttribute("HPMultiplier");
                    if (HPMultiplierST != null)
                    {
                        // The files write a dot decimal, read the same in every locale.
                        parseObjective.HPMultiplier = float.Parse(HPMultiplierST, System.Globalization.CultureInfo.InvariantCulture);
                    }

                    string ScoreMultiplierST = xml.GetAttribute("ScoreMultiplier");
                    if (ScoreMultiplierST != null)
                    {
                        parseObjective.ScoreMultiplier = float.Parse(ScoreMultiplierST, System.Globalization.CultureInfo.InvariantCulture);
                    }

                    string DamageMultiplierST = xml.GetAttribute("DamageMultiplier");
                    if (DamageMultiplierST != null)
                    {
                        parseObjective.DamageMultiplier = float.Parse(DamageMultiplierST, System.Globalization.CultureInfo.InvariantCulture);
                    }

                }
                else
                {
                    objectives.Add(parseObjective);
                }
            }

            if (xml.Name == "desc")
            {
                // ReadString leaves the reader on the end tag, and the next Read moves past it.
                parseObjective.desc = xml.ReadString();
                parseObjective.numberOfLines = Tools.LinesCount(parseObjective.desc);
            }

            if (xml.Name == "counter")
            {
                // This assignment overwrites the counter, while spawn elements add to it. So the
                // order matters: counter 2 followed by spawns of 3 and 4 gives 9, but the spawns
                // followed by counter 2 gives 2.
                parseObjective.counter = int.Parse(xml.ReadString());
            }


            if (xml.Name == "destroyItem")
            {
                parseObjective.destroyItem.Add(xml.ReadString());
            }


            if (xml.Name == "spawn")
            {
                Spawn spawn = new Spawn();

                // The count attribute is required; int.Parse throws when it is absent.
                spawn.count = int.Parse(xml.GetAttribute("count"));

                spawn.prefabName = xml.ReadString();
                parseObjective.spawns.Add(spawn);

                parseObjective.counter += spawn.count;
            }
        }


        // An ArenaWave object is optional; when present, its Animator is switched off.
        arenaWave = GameObject.Find("ArenaWave");
        if (arenaWave != null)
        {
            arenaWave.GetComponent<Animator>().enabled = false;
        }
    }

    public static void postInit()
    {
        
    }

    /// <summary>
    /// Fills each active label from its desc. $ becomes value and % becomes counter, so "Destroy $
    /// of %" with value 2 and counter 5 reads "Destroy 2 of 5".
    /// </summary>
    public static void refreshObjectiveText()
    {
        string tempString = string.Empty;

        for (int i = 0; i < activeObjectives.Count; i++)
        {
            string message = activeObjectives[i].desc;
            message = message.Replace("$", activeObjectives[i].value.ToString());
            message = message.Replace("%", activeObjectives[i].counter.ToString());
            activeObjectives[i].labelGameObject.GetComponent<UILabel>().text = message;
        }
    }

    /// <summary>
    /// Gives each label the sum of the line counts before it. Labels of 1, 2 and 1 lines get
    /// offsets 0, 1 and 3, and currNoLines ends at 4. With calcActive true, completed objectives
    /// are skipped so the rest close the gap; with false, every label keeps its slot.
    /// </summary>
    public static void recalculateLines(bool calcActive)
    {
        currNoLines = 0;
        for (int i = 0; i < activeObjectives.Count; i++)
        {
            if (activeObjectives[i].active || !calcActive)
            {
                activeObjectives[i].labelGameObject.GetComponent<ObjectiveMessageHandler>().setMsgIndex(currNoLines);
                currNoLines += activeObjectives[i].numberOfLines;
            }
        }
    }

    /// <summary>
    /// Matches by name. If a match is already active, the method returns early without refreshing
    /// the text.
    /// </summary>
    public static void activateObjective(string name)
    {
        for (int i = 0; i < objectives.Count; i++)
        {
            if (objectives[i].name == name)
            {
                if (activeObjectives.Contains(objectives[i]))
                {
                    return;
                }

                Debug.Log("ActivateObjective:" + name);

                objectives[i].labelGameObject = NGUITools.AddChild(objectiveParent, objectiveMessage);
                objectives[i].labelGameObject.name = "ObjectiveLABEL_" + name;

                // This runs before the new objective is added, so currNoLines is the line total of
                // the labels already shown, and the new label starts just below them.
                recalculateLines(false);
                // i indexes objectives, not activeObjectives. The label later hands it back to
                // inactiavateObjective.
                objectives[i].labelGameObject.GetComponent<ObjectiveMessageHandler>().setStart(currNoLines, i);

                objectives[i].labelGameObject.SetActive(true);
                activeObjectives.Add(objectives[i]);
            }
        }

        refreshObjectiveText();
    }

    /// <summary>
    /// index refers to objectives. The label is not destroyed here; ObjectiveMessageHandler
    /// destroys it itself.
    /// </summary>
    public static void inactiavateObjective(int index)
    {
        activeObjectives.Remove(objectives[index]);
        recalculateLines(true);
    }

    /// <summary>
    /// After Clear, recalculateLines finds no labels and resets currNoLines to 0.
    /// </summary>
    public static void inactiavateAllObjective()
    {

        for (int i = 0; i < activeObjectives.Count; i++)
        {
            NGUITools.Destroy(activeObjectives[i].labelGameObject);
        }
        activeObjectives.Clear();
        recalculateLines(true);
    }

    /// <summary>
    /// A banner already showing is hidden first, so its tween components are destroyed before new
    /// ones are added. The banner fades in over one second and fades out over the last second: with
    /// timer 5, the fade-out runs from second 4 to 5, when UpdateFrame hides it.
    /// </summary>
    public static void showMessage(string message,float timer)
    {
        Debug.Log("showMessage:" + message+"..."+timer);
        if (objectiveMessage.activeInHierarchy)
        {
            hideMessage();
        }
        objectiveMessage.GetComponent<UILabel>().text = message;


        showMessageTimer = timer;
        
        objectiveMessage.SetActive(true);

        tweenAlphaBegin = objectiveMessage.AddComponent<TweenAlpha>();
        tweenAlphaBegin.from = 0;
        tweenAlphaBegin.duration = 1;
        tweenAlphaBegin.Play();

        tweenAlphaEnd = objectiveMessage.AddComponent<TweenAlpha>();
        tweenAlphaEnd.from = 1;
        tweenAlphaEnd.to = 0;
        tweenAlphaEnd.duration = 1;
        tweenAlphaEnd.delay = timer - 1;
        tweenAlphaEnd.Play();

        tweenScale = objectiveMessage.AddComponent<TweenScale>();
        tweenScale.from = new Vector3(0.8f, 0.8f, 0.8f);
        tweenScale.duration = timer;
    }

    /// <summary>
    /// Removes the tween components added by showMessage and deactivates the banner.
    /// </summary>
    public static void hideMessage()
    {
        GameObject.Destroy(typeWriterEffect);
        GameObject.Destroy(tweenAlphaBegin);
        GameObject.Destroy(tweenAlphaEnd);
        GameObject.Destroy(tweenScale);
        objectiveMessage.SetActive(false);
    }

    /// <summary>
    /// Only a matching active objective gains a point, but every active objective is tested for
    /// completion. An objective whose counter is 0 therefore completes on any call. On completion
    /// the label animation starts, active turns false, and each destroyItem building is switched to
    /// destroyed. A destroyItem name with no scene object throws.
    /// </summary>
    public static void incObjective(string name)
    {
        for (int i = 0; i < objectives.Count; i++)
        {
            if (!objectives[i].active)
            {
                continue;
            }

            if (objectives[i].name == name)
            {
                objectives[i].value++;
            }

            if (objectives[i].value >= objectives[i].counter)
            {
                if (objectives[i].labelGameObject != null)
                {
                    objectives[i].labelGameObject.GetComponent<ObjectiveMessageHandler>().setCompleted();
                }
                objectives[i].active = false;

                foreach (string item in objectives[i].destroyItem)
                {
                    Debug.Log("objective destroy item:" + item);

                    GameObject group = GameObject.Find(item);
                    Building buildingComp = group.GetComponent<Building>();
                    buildingComp.changeToDestroyed();
                }
                 
                refreshObjectiveText();
            }
        }
        refreshObjectiveText();
    }

    /// <summary>
    /// Looks at the first objective with that name, whether active or not. An unknown name gives
    /// false.
    /// </summary>
    public static bool checkObjective(string name)
    {
        for (int i = 0; i < objectives.Count; i++)
        {
            if (objectives[i].name == name)
            {
                return (objectives[i].value >= objectives[i].counter);
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null in Arena worlds, and reloads the indicator if reset cleared it.
    /// </summary>
    public static Poolable getIndicator(GameObject spawned, float inputSize)
    {
        if (worldProperty.worldType == WorldProperty.WorldType.Arena)
        {
            return null;
        }

        if (indicator == null)
        {
            getIndicatorResource();
        }

        Poolable pool = PoolHandler.GetObject(indicator);
        pool.gameObject.transform.parent = spawned.transform;
        pool.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        pool.gameObject.renderer.enabled = true;

        // Particle size is the collider's bounds width times the multiplier, which is 1.3 when
        // inputSize is 0. A width of 4 with inputSize 0 gives 5.2.
        float size = 1.3f;
        if (inputSize != 0)
        {
            size = inputSize;
        }
        if (spawned.collider != null) 
        {
            pool.gameObject.particleSystem.startSize = spawned.collider.bounds.size.x * size;
            pool.gameObject.particleSystem.Play();
            return pool;
        }

        // Without a collider there is nothing to size it by: the indicator goes back to the pool.
        freeIndicator(pool);
        return null;
    }

    /// <summary>
    /// Parks the indicator far off-scene, with a random z spread of up to 100, stops it and returns
    /// it to the pool.
    /// </summary>
    public static void freeIndicator(Poolable currIndicator)
    {
        currIndicator.gameObject.transform.position = new Vector3(1000,1000,1000 + (UnityEngine.Random.value * 100));
        currIndicator.particleSystem.Stop();
        currIndicator.gameObject.renderer.enabled = true;
        currIndicator.overrideFreeObject();
    }

    /// <summary>
    /// Needs a call every frame. The timer keeps falling while no banner is shown; that is harmless
    /// because the hide also requires the banner to be active.
    /// </summary>
    public static void UpdateFrame()
    {
        showMessageTimer -= Time.deltaTime;
        if ((objectiveMessage.activeInHierarchy) && (showMessageTimer <= 0))
        {
            Debug.Log("hide objectiveMessage");
            hideMessage();
        }
    }

    /// <summary>
    /// Steps every active label's alpha by alpha, but only while the label is not already at 1
    /// (raising) or 0 (lowering). The bound is checked before the step is added, not after.
    /// </summary>
    public static void incAlpha(float alpha)
    {
        foreach (Objective item in activeObjectives)
        {    
            if ((alpha > 0) && item.labelGameObject.GetComponent<UILabel>().alpha < 1 || ((alpha < 0) && item.labelGameObject.GetComponent<UILabel>().alpha > 0))
            {
                item.labelGameObject.GetComponent<UILabel>().alpha += alpha;
            }
        }
    }

    /// <summary>
    /// Counts every objective whose value has reached its counter, including ones never activated.
    /// Objectives with counter 0 count at once.
    /// </summary>
    public static int NoCompletedObjective()
    {
        int result = 0;
        foreach (Objective item in objectives)
        {
            if (item.value >= item.counter)
            {
                result++;
            }
        }
        return result;
    }
}
