/*
 * Wraps the InAppPurchaseManager singleton for iOS, with the same delegates and events as
 * IABManager. Initialize registers the product IDs as given, subscribes to purchase, failure,
 * verification and initialization events, and loads the store. Store initialization calls
 * productDelegate. A purchase raises onProductBought and then buyDelegate, a failure raises
 * onTransactionFailed, and verification is only logged.
 */
using System.Collections.Generic;

/// <summary>
/// StoreKitManager simulates IABManager but for iOS.
/// </summary>
public class StoreKitManager 
{
	public delegate void ProductDelegate();
	public ProductDelegate productDelegate;
	
	public delegate void BuyDelegate(string value);
	public BuyDelegate  buyDelegate;

	/// <summary>
	/// Set in Initialize, which must run before any purchase or product lookup.
	/// </summary>
	private InAppPurchaseManager storekit;
	
	public static bool debugMode;

	public event System.Action<string> onProductBought;
	public event System.Action<string> onTransactionFailed;

	public List<ProductTemplate> Products
	{
		get { return storekit.products; }
	}
	
	public void Initialize(string[] productIDs)
	{
		storekit = InAppPurchaseManager.instance;

		foreach (string productID in productIDs) {
			// IDs are registered unchanged, unlike the lowercased, period-suffixed Android SKUs.
			storekit.addProductId(productID);
		}

		storekit.addEventListener("product_bought", OnProductBought);
		storekit.addEventListener("transaction_failed", OnTransactionFailed);
		storekit.addEventListener("verification_responce", OnVerificationResponse);
		storekit.addEventListener("store_kit_initialized", OnRetrieveProductFinished);
		storekit.loadStore();

		if (debugMode)
			UnityEngine.Debug.Log("[StoreKitmanager]: Initialized StoreKitManager");
	}
	
	public void BuyProduct(string productID)
	{
		storekit.buyProduct(productID);

		if (debugMode)
			UnityEngine.Debug.Log("[StoreKitmanager]: Buying product: " + productID);
	}
	
	private void OnProductBought(CEvent e)
	{
		IOSStoreKitResponce responce = e.data as IOSStoreKitResponce;

		// Listeners of the event are told first; buyDelegate runs after the debug output.
		if (onProductBought != null)
			onProductBought(responce.productIdentifier);

		if (debugMode)
		{
			UnityEngine.Debug.Log("STORE KIT GOT BUY: " + responce.productIdentifier);
			UnityEngine.Debug.Log("RECIPT: " + responce.receipt);
			IOSNative.showMessage("Success", "product " + responce.productIdentifier + " is purchased");
		}

		if (buyDelegate != null)
			buyDelegate(responce.productIdentifier);
	}
	
	private void OnTransactionFailed(CEvent e)
	{
		IOSStoreKitResponce responce = e.data as IOSStoreKitResponce;

		// Passes the product identifier, not the error text; the error is only shown in debug
		// mode.
		if (onTransactionFailed != null)
			onTransactionFailed(responce.productIdentifier);

		if (debugMode)
			IOSNative.showMessage ("Fail", responce.error);
	}

	private void OnVerificationResponse(CEvent e)
	{
		IOSStoreKitVerificationResponce responce = e.data as IOSStoreKitVerificationResponce;
		
		if (debugMode)
		{			
			UnityEngine.Debug.Log("ORIJINAL JSON ON: " + responce.orijinalJSON);
			IOSNative.showMessage ("Verification", "Transaction verification status: " + responce.status.ToString());
		}
	}

	/// <summary>
	/// Calls productDelegate for every initialization event, without checking its result.
	/// </summary>
	private void OnRetrieveProductFinished(CEvent e)
	{
		if (debugMode)
		{
			UnityEngine.Debug.Log ("[StoreKitManager]: Finished getting IAB products");
		}
		
		if (productDelegate != null)
			productDelegate();
	}
}
