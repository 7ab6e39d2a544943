/*
 * Drives a single on-screen message bubble built from NGUI widgets under "UI
 * Root"/Panel/MessageBG. The static constructor or reset() look up the bubble, its two labels and
 * the out-of-ammo hint prefab. CreateMessage fills the labels, starts the typewriter and tween,
 * shows the bubble and arms the timer. UpdateFrame must then be called each frame: the first frame
 * sizes the bubble and adds the icon, the second positions the icon, and later frames count the
 * timer down and hide the bubble. outOfAmmoMessage is a throttled shortcut to CreateMessage.
 */
using UnityEngine;


public static class MessageHandler
{
	static GameObject messageBG;
    static UILabel message;
    static UILabel calculateMessage;
    static GameObject icon;
    static UISprite iconSprite;
    static float timer;

    static TypewriterEffect typeWriterEffect;



    static MessageSpawner outOfAmmo;
    static float outOfAmmoTimer = 0f;
    static GameObject iconPrefab;

    static bool iconFirstTime;
	
	
	
	/// <summary>
	/// Runs on first use of the class, so "UI Root" with Panel/MessageBG and the out-of-ammo prefab
	/// must already be loadable then, or the chained Find calls throw.
	/// </summary>
	static MessageHandler()
	{
		messageBG = GameObject.Find("UI Root").transform.Find("Panel").transform.Find("MessageBG").gameObject;
		message = messageBG.transform.Find("Message").GetComponent<UILabel>();
        calculateMessage = messageBG.transform.Find("CalculateMessage").GetComponent<UILabel>();

        GameObject outOfAmmoObject = ResourceHandler.Load("Prefabs/Misc/Messages/Hints/Out_Of_Ammo","prefab") as GameObject;
        outOfAmmo = outOfAmmoObject.GetComponent<MessageSpawner>();
	}
	
	public static void outOfAmmoMessage()
	{
        // Throttles the hint: with length 3 shown at time 10, calls are ignored until Time.time is
        // past 13.
        if (outOfAmmoTimer < Time.time)
        {
            CreateMessage(outOfAmmo.message, outOfAmmo.messageIcon, outOfAmmo.length);
            outOfAmmoTimer = Time.time + outOfAmmo.length;
        }
	}
	
	/// <summary>
	/// With full false the UI references are looked up again and the timer is cleared; with full
	/// true the references are only set to null and the timer is left as it is.
	/// </summary>
	public static void reset(bool full = false)
	{
        if (!full)
        {
            timer = 0f;

            messageBG = GameObject.Find("UI Root").transform.Find("Panel").transform.Find("MessageBG").gameObject;
            message = messageBG.transform.Find("Message").GetComponent<UILabel>();
            calculateMessage = messageBG.transform.Find("CalculateMessage").GetComponent<UILabel>();

            GameObject outOfAmmoObject = ResourceHandler.Load("Prefabs/Misc/Messages/Hints/Out_Of_Ammo", "prefab") as GameObject;
            outOfAmmo = outOfAmmoObject.GetComponent<MessageSpawner>();

        } else {

            messageBG = null;
            message = null;
            calculateMessage = null;
            icon = null;
            iconSprite = null;
            typeWriterEffect = null;
            outOfAmmo = null;
            iconPrefab = null;
        }
	}

    //shows the message bubble with a typewriter effect and its icon
    public static void CreateMessage(string message, GameObject iconPrefab, float length)
    {
        timer = length;
        MessageHandler.message.multiLine = true;
        MessageHandler.message.supportEncoding = true;
        // Turns the two-character sequence backslash-n into a real line break, on both labels.
        MessageHandler.message.text = message.Replace("\\n", "\n");
        // The typewriter reveals the visible label gradually, so the bubble is sized from this
        // second label, which holds the full text.
        calculateMessage.multiLine = true;
        calculateMessage.supportEncoding = true;
        calculateMessage.text = message.Replace("\\n", "\n");
        TypewriterEffect typeWriterEffect = MessageHandler.message.gameObject.AddComponent<TypewriterEffect>();
        typeWriterEffect.charsPerSecond = 90;

        // A previous message's icon is destroyed here so at most one icon child sits in the
        // bubble.
        if (icon != null)
        {
            GameObject.Destroy(icon);
            icon = null;
        }

        messageBG.GetComponent<UISprite>().alpha = 0.9f;
        messageBG.GetComponent<TweenScale>().ResetToBeginning();
        messageBG.GetComponent<TweenScale>().enabled = true;
        NGUITools.SetActive(messageBG, true);
        MessageHandler.iconPrefab = iconPrefab;
        iconSprite = null;
        // A null iconSprite makes the next UpdateFrame size the bubble and add a new icon;
        // iconFirstTime makes the frame after that position it.
        iconFirstTime = true;
    }
	
	public static void UpdateFrame()
	{
        // A timer of zero or less means no message is shown, and the call does nothing.
        if (timer > 0)
        {
            if (icon != null && iconFirstTime)
            {
                icon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                icon.transform.localPosition = new Vector3(messageBG.GetComponent<UISprite>().CalculateBounds().min.x + iconSprite.CalculateBounds().size.x * icon.transform.localScale.x/2f, -messageBG.GetComponent<UISprite>().CalculateBounds().min.y - iconSprite.CalculateBounds().size.y * icon.transform.localScale.y / 2f, 0f);

                icon.transform.localPosition = new Vector3((-messageBG.GetComponent<UISprite>().width / 2), (messageBG.GetComponent<UISprite>().height / 2 * 0.7f), 0f);
                iconFirstTime = false;
            }
            if (iconSprite == null)
            {
                // Example: a printed size of 200 by 50 on a 1920 by 1080 screen gives width 240
                // and height (int)(50 * 1.777… * 1.2) = 106.
                messageBG.GetComponent<UISprite>().width = (int)(calculateMessage.printedSize.x * 1.2f);
                messageBG.GetComponent<UISprite>().height = (int)(calculateMessage.printedSize.y * (InGameGuiHandler.getScreenSize().x / InGameGuiHandler.getScreenSize().y) * 1.2f);

                icon = NGUITools.AddChild(messageBG, iconPrefab);
                NGUITools.SetActive(icon, true);
                iconSprite = icon.GetComponent<UISprite>();
            }
            else
            {
                // Countdown starts only on the frame after the icon is added.
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    iconSprite = null;
                    NGUITools.SetActive(messageBG, false);

                    GameObject.Destroy(icon);
                }
            }	
        }
	}
}
