// Stand-in for the Android billing plug-in: the store loads the SKUs added; a purchase is paid only when a test marks it so.
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate {
	public string SKU = "";
	public string title = "";
	public string description = "";
	public string price = "";
	public string priceCurrencyCode = "";
	public long priceAmountMicros;
}

public class GooglePurchaseTemplate {
	public string SKU = "";
	public string orderId = "";
	public string token = "";
}

public class AndroidInventory {
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	// Purchases owned and not yet consumed (a new list after each change).
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
}

// The answer carried by every billing event. Response codes are Google Play's (0 = OK).
public class BillingResult {
	public const int OK = 0;
	public const int USER_CANCELED = 1;
	public const int BILLING_UNAVAILABLE = 3;
	public const int ITEM_ALREADY_OWNED = 7;
	public const int ITEM_NOT_OWNED = 8;

	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess {
		get { return response == OK; }
	}
}

public class AndroidInAppPurchaseManager : EventDispatcher {
	public const string BILLING_SETUP_FINISHED = "on_billing_setup_finished";
	public const string RETRIEVE_PRODUC_FINISHED = "on_retrieve_produc_finished";
	public const string PRODUCT_PURCHASED = "on_product_purchased";
	public const string PRODUCT_CONSUMED = "on_product_consumed";

	// Test hook: SKUs whose next purchases are paid (one count per purchase).
	private static readonly Dictionary<string, int> paid = new Dictionary<string, int>();

	// Test hook: the next purchase of this SKU is paid (call once per purchase).
	public static void MarkPaidForTest(string sku) {
		int n;
		paid.TryGetValue(sku, out n);
		paid[sku] = n + 1;
	}

	// Test hook: forget every paid mark.
	public static void ClearPaidForTest() {
		paid.Clear();
	}

	// The store's price text per SKU, as its console lists it (set by the host); a SKU not listed has no price.
	public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

	private readonly List<string> skus = new List<string>();
	private readonly List<GooglePurchaseTemplate> owned = new List<GooglePurchaseTemplate>();
	private bool connected;
	private int orders;

	// Null until retrieveProducDetails.
	public AndroidInventory inventory { get; private set; }

	public void addProduct(string sku) {
		if (!skus.Contains(sku))
			skus.Add(sku);
	}

	// Connects to the store; the app's public key is needed.
	public void loadStore(string base64EncodedPublicKey) {
		connected = !string.IsNullOrEmpty(base64EncodedPublicKey);
		if (connected)
			dispatch(BILLING_SETUP_FINISHED, new BillingResult(BillingResult.OK, "Setup successful.", null));
		else
			dispatch(BILLING_SETUP_FINISHED, new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Billing setup failed: no public key.", null));
	}

	// Loads the products added (placeholder texts, the listed price) and the purchases still owned.
	public void retrieveProducDetails() {
		if (!connected) {
			dispatch(RETRIEVE_PRODUC_FINISHED, new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Billing is not set up.", null));
			return;
		}
		AndroidInventory inv = new AndroidInventory();
		foreach (string sku in skus) {
			GoogleProductTemplate p = new GoogleProductTemplate();
			p.SKU = sku;
			p.title = sku;
			string price;
			if (Prices.TryGetValue(sku, out price))
				p.price = price;
			inv.products.Add(p);
		}
		inv.purchases = new List<GooglePurchaseTemplate>(owned);
		inventory = inv;
		dispatch(RETRIEVE_PRODUC_FINISHED, new BillingResult(BillingResult.OK, "Inventory refresh successful.", null));
	}

	// Unpaid purchases fail as cancelled; a paid one is owned until consumed.
	public void purchase(string sku) {
		GooglePurchaseTemplate p = new GooglePurchaseTemplate();
		p.SKU = sku;
		int n;
		if (!connected) {
			dispatch(PRODUCT_PURCHASED, new BillingResult(BillingResult.BILLING_UNAVAILABLE, "Billing is not set up.", p));
		} else if (owned.Exists(o => o.SKU == sku)) {
			dispatch(PRODUCT_PURCHASED, new BillingResult(BillingResult.ITEM_ALREADY_OWNED, "Item already owned.", p));
		} else if (!paid.TryGetValue(sku, out n) || n <= 0) {
			dispatch(PRODUCT_PURCHASED, new BillingResult(BillingResult.USER_CANCELED, "Purchase not paid.", p));
		} else {
			if (n == 1)
				paid.Remove(sku);
			else
				paid[sku] = n - 1;
			orders++;
			p.orderId = "order." + orders;
			p.token = "token." + orders;
			owned.Add(p);
			UpdateInventory();
			dispatch(PRODUCT_PURCHASED, new BillingResult(BillingResult.OK, "Purchase successful.", p));
		}
	}

	// Consuming an owned purchase succeeds and frees the SKU to be bought again.
	public void consume(string sku) {
		GooglePurchaseTemplate p = owned.Find(o => o.SKU == sku);
		if (p == null) {
			GooglePurchaseTemplate none = new GooglePurchaseTemplate();
			none.SKU = sku;
			dispatch(PRODUCT_CONSUMED, new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.", none));
			return;
		}
		owned.Remove(p);
		UpdateInventory();
		dispatch(PRODUCT_CONSUMED, new BillingResult(BillingResult.OK, "Consume successful.", p));
	}

	private void UpdateInventory() {
		if (inventory != null)
			inventory.purchases = new List<GooglePurchaseTemplate>(owned);
	}
}

// The plug-in's native message box: logged here.
public class AndroidMessage {
	public string title;
	public string message;

	public static AndroidMessage Create(string title, string message) {
		AndroidMessage m = new AndroidMessage();
		m.title = title;
		m.message = message;
		Debug.Log("AndroidMessage: " + title + ": " + message);
		return m;
	}
}
