// Stand-in for the Android Native plugin's in-app billing: the inventory holds the SKUs added before
// loadStore; every purchase answers unpaid (failed) unless a test sets testPurchasesSucceed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate {
	public string SKU;
	public string title;
	public string price;
	public string description;
}

public class GooglePurchaseTemplate {
	public string SKU;
}

public class BillingResult : GooglePlayResult {
	public GooglePurchaseTemplate purchase;

	public BillingResult(bool isSuccess, string message, GooglePurchaseTemplate purchase) : base(isSuccess, message) {
		this.purchase = purchase;
	}
}

public class AndroidInventory {
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();
	public List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	// Only a test's own code sets this; nothing in the game or host does.
	public static bool testPurchasesSucceed;

	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	public AndroidInventory inventory = new AndroidInventory();
	public List<string> purchaseRequests = new List<string>();
	List<string> skus = new List<string>();

	public void addProduct(string SKU) {
		skus.Add(SKU);
	}

	public void loadStore() {
		Later(() => {
			inventory.products.Clear();
			foreach (string sku in skus) {
				// Here the title is the SKU and price and description are empty; the plugin takes
				// these from Google Play's product details.
				inventory.products.Add(new GoogleProductTemplate { SKU = sku, title = sku, price = "", description = "" });
			}
			ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, "products loaded", null));
		});
	}

	public void purchase(string SKU) {
		purchaseRequests.Add(SKU);
		Later(() => {
			if (!testPurchasesSucceed || !skus.Contains(SKU)) {
				ActionProductPurchased?.Invoke(new BillingResult(false, "unpaid", null));
				return;
			}
			GooglePurchaseTemplate p = new GooglePurchaseTemplate { SKU = SKU };
			inventory.purchases.Add(p);
			ActionProductPurchased?.Invoke(new BillingResult(true, "purchased", p));
		});
	}

	public void consume(string SKU) {
		Later(() => {
			GooglePurchaseTemplate p = inventory.purchases.Find(x => x.SKU == SKU);
			inventory.purchases.Remove(p);
			ActionProductConsumed?.Invoke(new BillingResult(p != null, p != null ? "consumed" : "not owned", p));
		});
	}

	void OnDestroy() {
		ActionRetrieveProducsFinished = null;
		ActionProductPurchased = null;
		ActionProductConsumed = null;
	}
}
