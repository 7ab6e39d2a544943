/*
 * Serves as the static front end for in-app purchases. Awake records the first instance as the
 * singleton and copies the inspector key into a static field, which IABManager reads during
 * loading, so Awake must run before Initialize. Initialize detects the platform and, only on
 * Android, builds an IABManager, hands it the feedback delegates and subscribes to its bought and
 * failed events. Those events clear isTransactionPending and raise onTransactionEnded. The static
 * BuyProduct and GetProduct dispatch on the detected platform.
 */
using UnityEngine;

/// <summary>
/// In app purchase controller.
/// </summary>
public class InAppPurchaseController : MonoBehaviour 
{
	public string 				androidKey;
	private static InAppPurchaseController 	instance;
	public static IABManager				iabManager;
	[HideInInspector]
	public static ePlatform					platform;
	[HideInInspector]
	public static bool						isEnabled;

	/// <summary>
	/// The debug mode, switch to false if want to no out put debug texts to device
	/// </summary>
	public static bool						debugMode = false;

	/// <summary>
	/// Transaction flow variables
	/// </summary>
	public static event System.Action<bool> onTransactionEnded;
	/// Indicate we are transacting , so you know not to allow another transact.
	public static bool						isTransactionPending = false;

	/// A product is what we buy - Example: orange, banana, life, potion, etc.
	public class Product
	{
		public string productID;
		public string description;
		public string title;
		public string price;
		public string localizedPrice;
	}

	public enum ePlatform
	{
		None,
		Android,
		iOS
	}

	public static InAppPurchaseController Instance
	{
		get {return instance;}
	}

	void Awake()
	{
		if (instance == null)
		{
			//If I am the first instance, make me the Singleton
			instance = this;
		}
		// Runs for every instance, not just the singleton, so a later instance's key overwrites an
		// earlier one.
		sAndroidKey = androidKey;
	}
	
	private static string sAndroidKey = null;
	public static string getAndroidKey()
	{
		return sAndroidKey;
	}


	/// <summary>
	/// Initialize your specified productIDs, prodFeedback and buyFeedback.
	/// </summary>
	public void Initialize(string[] productIDs, IABManager.ProductDelegate prodFeedback, IABManager.BuyDelegate buyFeedback)
	{
		isEnabled = true;

		// In the editor the platform becomes None, so no manager is created and BuyProduct only
		// sets the pending flag.
		if (Application.platform == RuntimePlatform.Android)		//Android =11
			platform = ePlatform.Android;
		else if (Application.platform==RuntimePlatform.IPhonePlayer)	//IPhone=8
			platform = ePlatform.iOS;
		else
			platform = ePlatform.None;


		if (platform == ePlatform.Android)
		{
			if (debugMode)
				Debug.Log("[InAppPurchaseController]: initializing for Android");

			iabManager = new IABManager();
			iabManager.productDelegate = prodFeedback;
			iabManager.buyDelegate 	= buyFeedback;
			// debugMode is copied once here; changing it later does not reach IABManager.
			IABManager.debugMode = debugMode;
			iabManager.Initialize(productIDs);
			iabManager.onProductBought    += new System.Action<string>(OnProductBought);
			iabManager.onTransactionFailed += new System.Action<string>(OnTransactionFailed);
		}
	}

	/// <summary>
	/// Needs a prior Android Initialize, because iabManager is null otherwise.
	/// </summary>
	public void overwriteDelegates(IABManager.ProductDelegate prodFeedback, IABManager.BuyDelegate buyFeedback)
	{
		iabManager.productDelegate = prodFeedback;
		iabManager.buyDelegate = buyFeedback;
	}

	public static void BuyProduct (string productID)
	{
		if (debugMode)
			Debug.Log("[InAppPurchaseController]: Buying product: " + productID);

		switch (platform)
		{
		case ePlatform.Android: iabManager.BuyProduct(productID); break;
		case ePlatform.iOS: break;
		}
		// The flag is set whatever the platform; only OnProductBought or OnTransactionFailed clear
		// it.
		isTransactionPending = true;
	}

	/// <summary>
	/// Returns null when not on Android, when the products have not loaded yet, or when no SKU
	/// matches.
	/// </summary>
	public static Product GetProduct(string productID)
	{
		Product prod = null;
		
		if (debugMode)
			Debug.Log ("[InAppPurchaseController]: Getting product: " + productID);

		switch (platform)
		{
		case ePlatform.Android:
			if (iabManager.Products != null)
			{
				// The ID goes through the same conversion, so "Gem" is matched against the SKU
				// "gem.".
				GoogleProductTemplate temProd 	= iabManager.Products.Find(p=>p.SKU==IABManager.ConvertNormalProductIDToGoogleSKU(productID));
				
				if (temProd!=null)
				{
					Debug.Log("prod not null");
					prod = ConvertToProduct(temProd);
				}
				else
				{
					Debug.Log("prod null");
					return null;
				}
			}
			break;
		case ePlatform.iOS: break;
		}
		return prod;
	}
	
	private static Product ConvertToProduct(GoogleProductTemplate source)
	{
		return new Product()
		{
			productID		= source.SKU,
			description		= source.description,
			title 			= source.title,
			price 			= source.price,
			localizedPrice  = source.priceAmountMicros + source.priceCurrencyCode,
		};
	}

	/// <summary>
	/// Subscribed in Initialize; it ends the pending transaction as a success before any debug
	/// logging.
	/// </summary>
	public void OnProductBought(string productID)
	{
		isTransactionPending  = false;
		if (onTransactionEnded != null)
			onTransactionEnded(true);

		if (debugMode)
			Debug.Log("[InAppPurchaseController]: successfully bought product: "+productID);
	}

	public void OnTransactionFailed(string errorMessage)
	{
		isTransactionPending  = false;
		if (onTransactionEnded != null)
			onTransactionEnded(false);

		if (debugMode)
			Debug.Log("[InAppPurchaseController]: Transaction error: "+errorMessage);
	}

}
