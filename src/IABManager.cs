/*
 * Wraps the AndroidInAppPurchaseManager singleton for Android purchases. Initialize registers each
 * product as a SKU, subscribes to setup, purchase and consume events, and loads the store with the
 * key held by InAppPurchaseController. When setup succeeds it asks for product details; once they
 * arrive it consumes every owned purchase and calls productDelegate. A successful purchase
 * notifies buyDelegate and onProductBought with the SKU and then consumes it; a failed one raises
 * onTransactionFailed with the result message.
 */
using System.Collections.Generic;

/// <summary>
/// IABManager makes connects to OpenIAB plugin to get necessary objects for making transactions.
/// </summary>
public class IABManager 
{

	public delegate void ProductDelegate();
	/// <summary>
	/// Called with no arguments once product details have been retrieved.
	/// </summary>
	public ProductDelegate productDelegate;

	public delegate void BuyDelegate(string value);
	public BuyDelegate  buyDelegate;

	public event System.Action<string> onProductBought;
	public event System.Action<string> onTransactionFailed;

	/// <summary>
	/// Set only in Initialize; every other member uses it, so Initialize must run first.
	/// </summary>
	private AndroidInAppPurchaseManager iab;
	
	public static bool debugMode;
	
	public List<GoogleProductTemplate> Products 
	{ 
		// Null until the store has an inventory.
		get {return iab.inventory == null ? null : iab.inventory.products;}
	}
	
	public void Initialize(string[] productIDs)
	{
		iab = Singletone< AndroidInAppPurchaseManager >.instance;
		
		foreach (string productID in productIDs)
		{
			iab.addProduct(ConvertNormalProductIDToGoogleSKU(productID));
		}

		iab.addEventListener("on_product_purchased", OnProductPurchased);			// initialization of event trigger for purchase
		iab.addEventListener("on_product_consumed", OnProductConsumed);				// initialization of event trigger for consume
		iab.addEventListener("on_billing_setup_finished", OnBillingConnected);			// initialization of event trigger for biling connection setup

		iab.loadStore(InAppPurchaseController.getAndroidKey());

		if (debugMode)
			UnityEngine.Debug.Log("[IABManager]: Initialized IABManager");
	}
	
	public void BuyProduct(string productID)
	{
		iab.purchase(ConvertNormalProductIDToGoogleSKU(productID));

		if (debugMode)
			UnityEngine.Debug.Log("[IABManager]: Buying product: " + ConvertNormalProductIDToGoogleSKU(productID));
	}

	/// <summary>
	/// Lowercases the ID and appends a period, e.g. "Coins_100" becomes "coins_100."; registration,
	/// purchase and lookup all use this same conversion.
	/// </summary>
	public static string ConvertNormalProductIDToGoogleSKU(string productID)
	{
		return productID.ToLower() + ".";
	}
	
	/// <summary>
	/// Treats every owned purchase as consumable. It needs a loaded inventory, since a null one
	/// would throw here.
	/// </summary>
	public void TryConsumeProducts()
	{
		foreach (GooglePurchaseTemplate purchase in iab.inventory.purchases)
		{
			ConsumeProduct(purchase.SKU);
		}
	}
	
	private void ConsumeProduct(string SKU)
	{
		iab.consume(SKU);
	}
	
	private void OnBillingConnected(CEvent e) 
	{
		BillingResult result = e.data as BillingResult;
		// Unsubscribes so that this handler runs only for the first setup result.
		Singletone< AndroidInAppPurchaseManager >.instance.removeEventListener("on_billing_setup_finished", OnBillingConnected);

		// If setup fails, product details are never requested, so productDelegate is never called.
		if(result.isSuccess) 
		{
			Singletone< AndroidInAppPurchaseManager >.instance.addEventListener("on_retrieve_produc_finished", OnRetrieveProductFinished); // adding event trigger for product list collection
			Singletone< AndroidInAppPurchaseManager >.instance.retrieveProducDetails();
		}

		if (debugMode)
		{
			AndroidMessage.Create("Connection Responce", result.response.ToString() + " " + result.message );
			UnityEngine.Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
		}
	}

	private void OnRetrieveProductFinished(CEvent e)
	{
		BillingResult result = e.data as BillingResult;

		if (debugMode)
		{
			UnityEngine.Debug.Log("[IABManager]: Finished getting IAB products" + result.isSuccess);
			UnityEngine.Debug.Log("Details: " + result.message);
		}

		TryConsumeProducts();
		if (productDelegate != null)
			productDelegate();
	}

	private void OnProductPurchased(CEvent e)
	{
		BillingResult result = e.data as BillingResult;

		if (result.isSuccess)
		{
			if (debugMode)
				AndroidMessage.Create("Product Purchased", result.purchase.SKU  );

			if (buyDelegate != null)
				buyDelegate(result.purchase.SKU);

			if (onProductBought != null)
				onProductBought(result.purchase.SKU);
			// The SKU is consumed only after both listeners have been notified.
			ConsumeProduct (result.purchase.SKU);		}
		else
		{
			if (onTransactionFailed != null)
				onTransactionFailed(result.message);

			if (debugMode)
				AndroidMessage.Create("Product Purchase Failed", result.response.ToString() + " " + result.message );
		}

		if (debugMode)
			UnityEngine.Debug.Log("[IABManager]: purchased " + result.isSuccess);
	}

	/// <summary>
	/// Only reports the result in debug mode and changes no state.
	/// </summary>
	private void OnProductConsumed(CEvent e)
	{
		BillingResult result = e.data as BillingResult;
		
		if (debugMode)
		{
			if (result.isSuccess)
			{
				AndroidMessage.Create("Product Consumed", result.purchase.SKU  );  
			}
			else
			{
				AndroidMessage.Create("Product Cousume Failed", result.response.ToString() + " " + result.message );
			}

			UnityEngine.Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
		}
	}	
}
