/*
 * Shop popup with three tabs (coins, keys and car items), all shown through one draggable list. A
 * tab click stores its type in currentShopType, and SetTab rebuilds datas and the panel for that
 * type. Coin rows come from the Android in-app inventory and are matched to coin amounts; key rows
 * are built from GameManager's costs; car-item rows come from its item data. BuyItem starts a
 * store purchase for coins outside test mode and spends in-game coins for keys and car items, then
 * refreshes the main player info.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Exts;

public class PopupShop : Popup
{
    public UIDraggablePanel2 panel;

    /// <summary>
    /// Rows for the current tab. Each list builder clears and refills them, and the panel's item
    /// callbacks read them by index.
    /// </summary>
    List<ShopItemData> datas = new List<ShopItemData> ();
    ShopItemType currentShopType;

    public UILabel leftTabCoinLabel;
    public UILabel leftTabKeyLabel;
    public UILabel leftTabCarItemLabel;
    public GameObject[] focusObjs;
    public UILabel coinBonusRemainLabel;
    public GameObject coinBonusMark;

    public GameObject leftTabCoinObj;
    public GameObject leftTabKeyObj;
    public GameObject leftTabCarItemObj;
    public UILabel titleLabel;

    public override void Start ()
    {
        base.Start ();

        leftTabCoinLabel.text = GameManager.Instance.GetTextKey ("shop_left_tab_coin");
        leftTabKeyLabel.text = GameManager.Instance.GetTextKey ("shop_left_tab_key");
        leftTabCarItemLabel.text = GameManager.Instance.GetTextKey ("shop_left_tab_car_item");
    }

    public override void Close ()
    {
        base.Close ();
    }


    public void OpenShop (ShopItemType type)
    {
        currentShopType = type;
        SetTab ();
    }

    public void ClickTabCoin ()
    {
        OpenShop (ShopItemType.COIN);
    }

    public void ClickTabKey ()
    {
        OpenShop (ShopItemType.KEY);
    }

    public void ClickTabCarItem ()
    {
        OpenShop (ShopItemType.CAR_ITEM);
    }

    public void SetTab ()
    {
        for (int i = 0; i < focusObjs.Length; i++) {
            // Focus objects are matched to tabs by the ShopItemType's integer value, so their
            // array order must follow the enum order.
            focusObjs [i].SetActive ((int)currentShopType == i);
        }

        coinBonusMark.SetActive (GameManager.Instance.isCoinBonus);


        switch (currentShopType) {
        case ShopItemType.COIN:
            titleLabel.text = GameManager.Instance.GetTextKey ("shop_title_coin");
            // SetCoinList closes the loading indicator opened here. When billing still needs Init,
            // the list is not built in this call.
            UIManager.Instance.OpenLoadingSmall ();
            if (!BillingManager.isInited) {
                BillingManager.Init ();
            } else {
                SetCoinList ();
            }
            coinBonusRemainLabel.gameObject.SetActive (GameManager.Instance.isCoinBonus);
            if (GameManager.Instance.isCoinBonus) {
                // Starts the once-per-second countdown of the coin bonus.
                CheckCoinBonusRemain ();
            }
            break;
        case ShopItemType.KEY:
            coinBonusRemainLabel.gameObject.SetActive (false);
            titleLabel.text = GameManager.Instance.GetTextKey ("shop_title_key");
            SetKeyList ();
            break;
        case ShopItemType.CAR_ITEM:
            coinBonusRemainLabel.gameObject.SetActive (false);
            titleLabel.text = GameManager.Instance.GetTextKey ("shop_title_car_item");
            SetCarItemList ();
            break;
        }
    }

    void CheckCoinBonusRemain ()
    {
        if (GameManager.Instance.isCoinBonus) {
            // The remaining time is the stored finish time minus the current time, formatted by
            // GetHourSecString. The method re-schedules itself every second until the bonus ends,
            // then hides the label.
            coinBonusRemainLabel.text = GameManager.Instance.GetHourSecString (PlayerPrefs.GetInt ("ShopBonusFinishTime") - (int)GameManager.Instance.GetCurrentTime ());
            Invoke ("CheckCoinBonusRemain", 1f);
        } else {
            coinBonusRemainLabel.gameObject.SetActive (false);
        }
    }

    void SetKeyList ()
    {
        panel.RemoveAll ();
        datas.Clear ();

        // Gold key row: its amount is 0 and its price is goldKeyCost, which lets it skip the
        // full-keys check in BuyItem.
        var temp = new ShopItemData ();
        temp.name = GameManager.Instance.GetTextKey ("gold_key");
        temp.shopItemType = ShopItemType.KEY;
        temp.amount = 0;
        // The n0 format adds group separators and no decimals; for example, 1500 becomes 1,500 in
        // an English culture.
        temp.cashStr = string.Format ("{0:n0}", GameManager.Instance.goldKeyCost);
        temp.spriteName = "key_shop_02";
        temp.desc = GameManager.Instance.GetTextKey ("gold_key_desc");
        temp.coin = GameManager.Instance.goldKeyCost;

        // The full recharge row grants maxKey keys; the third row grants a single key.
        var temp1 = new ShopItemData ();
        temp1.name = GameManager.Instance.maxKey.ToString ();
        temp1.shopItemType = ShopItemType.KEY;
        temp1.amount = GameManager.Instance.maxKey;
        temp1.cashStr = string.Format ("{0:n0}", GameManager.Instance.fullChargeKeyCost);
        temp1.spriteName = "key_shop_01";
        temp1.coin = GameManager.Instance.fullChargeKeyCost;

        var temp2 = new ShopItemData ();
        temp2.name = "1";
        temp2.shopItemType = ShopItemType.KEY;
        temp2.amount = 1;
        temp2.cashStr = string.Format ("{0:n0}", GameManager.Instance.aChargeKeyCost);
        temp2.spriteName = "key_shop_01";
        temp2.coin = GameManager.Instance.aChargeKeyCost;

        datas.Add (temp);
        datas.Add (temp1);
        datas.Add (temp2);


        panel.Init (datas.Count, (item, index) => {
            item.Target.GetComponent<ShopListItem> ().SetData (datas [index]);
        });
    }

    void SetCarItemList ()
    {
        panel.RemoveAll ();
        datas.Clear ();

        for (int i = 0; i < GameManager.Instance.carItemDatas.Count; i++) {
            var temp = new ShopItemData ();
            temp.shopItemType = ShopItemType.CAR_ITEM;
            temp.name = GameManager.Instance.GetTextKey (GameManager.Instance.carItemDatas [i].name);
            GameManager.DebugLog (GameManager.Instance.GetTextKey (GameManager.Instance.carItemDatas [i].desc) + " || " + GameManager.Instance.carItemDatas [i].amount);
            // Amounts below 3600 become whole minutes and larger ones whole hours, using integer
            // division. For example, 1800 gives 30, 7200 gives 2 and 5400 gives 1.
            var duration = (GameManager.Instance.carItemDatas [i].amount < 3600) ? GameManager.Instance.carItemDatas [i].amount / 60 : GameManager.Instance.carItemDatas [i].amount / 3600;
            // The localized description is a format string whose {0} takes the duration.
            temp.desc = string.Format (GameManager.Instance.GetTextKey (GameManager.Instance.carItemDatas [i].desc), duration);
            temp.cashStr = string.Format ("{0:n0}", GameManager.Instance.carItemDatas [i].coin);
            temp.type = GameManager.Instance.carItemDatas [i].type;
            temp.amount = GameManager.Instance.carItemDatas [i].amount;
            temp.coin = GameManager.Instance.carItemDatas [i].coin;
            // Types other than these three leave spriteName unset.
            switch (temp.type) {
            case "LIGHT":
                temp.spriteName = "item_wheel";
                break;
            case "BUMPER":
                temp.spriteName = "item_bumper";
                break;
            case "WIPER":
                temp.spriteName = "item_Wiper";
                break;
            }
            datas.Add (temp);
        }
        panel.Init (datas.Count, (item, index) => {
            item.Target.GetComponent<ShopListItem> ().SetData (datas [index]);
        });
    }

    public void SetCoinList ()
    {
        panel.RemoveAll ();
        datas.Clear ();

        var tempDatas = new List<ShopItemData> ();
        // One row per product in the Android inventory; the name, SKU and price string come from
        // the store.
        for (var i = 0; i < SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products.Count; i++) {
            var temp = new ShopItemData ();
            temp.name = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products [i].title;
            temp.id = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products [i].SKU;
            temp.isCash = true;
            // Coin amount and bonus come from the first coinList entry whose Google Play id equals
            // the SKU. With no match, they keep their default values.
            for (var j = 0; j < GameManager.Instance.modelDatas.coinList.Count; j++) {
                if (GameManager.Instance.modelDatas.coinList [j].googleplayId == temp.id) {
                    temp.amount = GameManager.Instance.modelDatas.coinList [j].coin;
                    temp.bonus = GameManager.Instance.modelDatas.coinList [j].bonus;
                    break;
                }
            }
            temp.spriteName = "coin_shop_01";
            temp.desc = "+" + GameManager.Instance.maxKey.ToString ();
            temp.cashStr = SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.products [i].price;

            tempDatas.Add (temp);
        }

        // Insertion sort by amount: each row goes before the first row with a strictly larger
        // amount, so equal amounts keep store order. For example, amounts 500, 100, 300 end up as
        // 100, 300, 500.
        for (int i = 0; i < tempDatas.Count; i++) {
            var amount = tempDatas [i].amount;
            bool ok = false;
            for (int j = 0; j < datas.Count; j++) {
                if (datas [j].amount > amount) {
                    ok = true;
                    datas.Insert (j, tempDatas [i]);
                    break;
                }
            }
            if (!ok) {
                datas.Add (tempDatas [i]);
            }
        }

        panel.Init (datas.Count, (item, index) => {
            item.Target.GetComponent<ShopListItem> ().SetData (datas [index]);
        });
        // Closes the loading indicator that SetTab opened for the coin tab.
        UIManager.Instance.CloseLoading ();
    }

    void ResetPosition ()
    {
        panel.ResetPosition ();
        panel.Grid.Reposition ();
    }

    void OnEnable ()
    {
    }

    void OnDisable ()
    {

    }

    public void SuccessConsume (GoogleProductTemplate data)
    {
        // The product description is parsed as the coin count. A non-numeric description makes
        // int.Parse throw, and no coins are added.
        GameManager.Instance.ChargeCoin (int.Parse (data.description));
    }

    public void BuyCoin (ShopItemData data)
    {
        GameManager.Instance.ChargeCoin (data.amount);
    }

    public void BuyItem (ShopItemData data)
    {
        Debug.Log (data.shopItemType + " // " + GameManager.Instance.isTestMode);
        switch (data.shopItemType) {
        case ShopItemType.COIN:
            // Test mode skips the store and credits the first coinList entry whose coin value
            // equals the row's amount.
            if (GameManager.Instance.isTestMode) {
                ShopCoinData temp = null;
                for (var i = 0; i < GameManager.Instance.modelDatas.coinList.Count; i++) {
                    if (GameManager.Instance.modelDatas.coinList [i].coin == data.amount) {
                        temp = GameManager.Instance.modelDatas.coinList [i];
                        break;
                    }
                }
                GameManager.Instance.SuccessBuyCoin (temp);
            } else {
                // Outside test mode the store purchase is started by SKU; no coins are credited in
                // this call.
                SA_Singleton<AndroidInAppPurchaseManager>.instance.purchase (data.id);
            }
            break;
        case ShopItemType.KEY:
            // Rows with a positive amount are refused once keys are at maxKey; the gold key row,
            // with amount 0, is not.
            if (data.amount > 0 && GameManager.Instance.playerData.key >= GameManager.Instance.maxKey) {
                UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey ("buy_key_fail"));
                return;
            }
            // Keys are granted only when UseCoin reports that the coins were spent.
            if (GameManager.Instance.UseCoin (data.coin)) {
                GameManager.Instance.ChargeKey (data.amount);
                UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey ("buy_car_key_success"));
            }
            break;
        case ShopItemType.CAR_ITEM:
            switch (data.type) {
            case "LIGHT":
                // An item that is already active is refused before any coins are taken.
                if (GameManager.Instance.CheckCarItemEnable (CarItemType.LIGHT)) {
                    UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey ("buy_item_fail"));
                    return;
                }
                if (!GameManager.Instance.UseCoin (data.coin)) {
                    return;
                }
                GameManager.Instance.ChargeCarItem (CarItemType.LIGHT, data.amount);
                break;
            case "BUMPER":
                if (GameManager.Instance.CheckCarItemEnable (CarItemType.BUMPER)) {
                    UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey ("buy_item_fail"));
                    return;
                }
                if (!GameManager.Instance.UseCoin (data.coin))
                    return;
                GameManager.Instance.ChargeCarItem (CarItemType.BUMPER, data.amount);
                break;
            case "WIPER":
                if (GameManager.Instance.CheckCarItemEnable (CarItemType.WIPER)) {
                    UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey ("buy_item_fail"));
                    return;
                }
                if (!GameManager.Instance.UseCoin (data.coin))
                    return;
                GameManager.Instance.ChargeCarItem (CarItemType.WIPER, data.amount);
                break;
            }
            UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey ("buy_item_success"));
            break;
        }

        // Reached by every path that does not return early, including store purchases that have
        // only just started.
        MainManager.Instance.UpdatePlayerInfo ();
    }
}
