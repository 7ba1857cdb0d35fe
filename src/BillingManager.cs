/*
 * Links the coin shop to the Android store. Init registers each coin's Google Play id and
 * subscribes to store events once, then asks for a store load on every call. A paid purchase is
 * consumed at once, and only a successful consume credits the coins.
 */
using UnityEngine;

public static class BillingManager {

	static AndroidInAppPurchaseManager store;
	static bool storeLoaded;

	// Tied to the store object, so a store that is gone (destroyed) has to be loaded again.
	public static bool isInited {
		get { return store != null && storeLoaded; }
	}

	public static void Init(){
		// Subscribing only while there is no store keeps each handler attached once; a second
		// subscription would credit every consumed purchase twice.
		if(store == null){
			store = SA_Singleton<AndroidInAppPurchaseManager>.instance;
			storeLoaded = false;
			foreach(ShopCoinData coin in GameManager.Instance.modelDatas.coinList){
				if(!string.IsNullOrEmpty(coin.googleplayId)) store.addProduct(coin.googleplayId);
			}
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnStoreLoaded;
			AndroidInAppPurchaseManager.ActionProductPurchased += OnPurchased;
			AndroidInAppPurchaseManager.ActionProductConsumed += OnConsumed;
		}
		store.loadStore();
	}

	static void OnStoreLoaded(BillingResult result){
		storeLoaded = result.isSuccess;
		GameObject popup = UIManager.Instance.GetCurrentPopup();
		if(storeLoaded && popup != null && popup.GetComponent<PopupShop>() != null){
			popup.GetComponent<PopupShop>().SetCoinList();
		}else{
			UIManager.Instance.CloseLoading();
		}
	}

	static void OnPurchased(BillingResult result){
		if(result.isSuccess){
			store.consume(result.purchase.SKU);
		}else{
			UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_coin_fail"));
		}
	}

	static void OnConsumed(BillingResult result){
		if(!result.isSuccess) return;
		// The SKU is matched back to its coin entry; an SKU found in no entry passes null.
		GameManager.Instance.SuccessBuyCoin(GameManager.Instance.modelDatas.coinList.Find(c => c.googleplayId == result.purchase.SKU));
		if(MainManager.Instance != null) MainManager.Instance.UpdatePlayerInfo();
	}
}
