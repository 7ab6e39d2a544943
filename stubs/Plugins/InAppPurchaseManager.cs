// Stand-in for the iOS StoreKit plug-in: the store loads the ids added; a purchase is paid only when a test marks it so.
using System.Collections.Generic;
using UnityEngine;

public class ProductTemplate {
	public string id = "";
	public string title = "";
	public string description = "";
	public string price = "";
	public string localizedPrice = "";
}

public class IOSStoreKitResponce {
	public string productIdentifier = "";
	public string receipt = "";
	public string error = "";
}

public class IOSStoreKitVerificationResponce {
	public int status;
	public string orijinalJSON = "";
}

public class InAppPurchaseManager : EventDispatcher {
	public const string STORE_KIT_INITIALIZED = "store_kit_initialized";
	public const string PRODUCT_BOUGHT = "product_bought";
	public const string TRANSACTION_FAILED = "transaction_failed";
	public const string VERIFICATION_RESPONSE = "verification_responce";

	// Test hook: product ids whose next purchases are paid (one count per purchase).
	private static readonly Dictionary<string, int> paid = new Dictionary<string, int>();

	public static void MarkPaidForTest(string productId) {
		int n;
		paid.TryGetValue(productId, out n);
		paid[productId] = n + 1;
	}

	public static void ClearPaidForTest() {
		paid.Clear();
	}

	public static InAppPurchaseManager instance {
		get { return Singletone<InAppPurchaseManager>.instance; }
	}

	private readonly List<string> ids = new List<string>();
	private bool loaded;
	private int receipts;

	public List<ProductTemplate> products = new List<ProductTemplate>();

	public void addProductId(string productId) {
		if (!ids.Contains(productId))
			ids.Add(productId);
	}

	// Loads the ids added (placeholder texts, no price).
	public void loadStore() {
		products = new List<ProductTemplate>();
		foreach (string id in ids) {
			ProductTemplate p = new ProductTemplate();
			p.id = id;
			p.title = id;
			products.Add(p);
		}
		loaded = true;
		dispatch(STORE_KIT_INITIALIZED, null);
	}

	public void buyProduct(string productId) {
		IOSStoreKitResponce r = new IOSStoreKitResponce();
		r.productIdentifier = productId;
		int n;
		if (!loaded) {
			r.error = "The store is not loaded.";
			dispatch(TRANSACTION_FAILED, r);
		} else if (!paid.TryGetValue(productId, out n) || n <= 0) {
			r.error = "Payment not completed.";
			dispatch(TRANSACTION_FAILED, r);
		} else {
			if (n == 1)
				paid.Remove(productId);
			else
				paid[productId] = n - 1;
			receipts++;
			r.receipt = "receipt." + receipts;
			dispatch(PRODUCT_BOUGHT, r);
		}
	}
}

// The plug-in's native message box: logged here.
public static class IOSNative {
	public static void showMessage(string title, string message) {
		Debug.Log("IOSNative: " + title + ": " + message);
	}
}
