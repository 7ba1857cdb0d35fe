/*
 * Pre-race popup that sells three timed car items, wiper, light and bumper, in two packs each. On
 * Start it fills the titles and reads GameManager's car item data, keyed by ids "1" to "6", to
 * show each pack's duration and coin price, caching both for the buy buttons. It then marks which
 * items are active with their remaining time and, while any is active, reruns that check every
 * second. Each buy handler refuses while that item is still active, spends coins, charges the item
 * and rebuilds the whole display. Closing stores today's date when the checkbox is ticked.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupStartItem : Popup
{
    #region [Define]

    /// <summary>
    /// Icon sprite names for each item when active (Enable) and inactive (Disable);
    /// CheckCarItemRemain swaps between them.
    /// </summary>
    private const string wiperSpriteEnable = "btn_Wiper-2";
    private const string wiperSpriteDisable = "btn_Wiper";
    private const string lightSpriteEnable = "btn_wheel_2";
    private const string lightSpriteDisable = "btn_wheel";
    private const string bumperSpriteEnable = "btn_bumper_2";
    private const string bumperSpriteDisable = "btn_bumper";

    #endregion


    #region [Objects]

    public UILabel titleLabel;
    public UISprite itemSpriteBumper;
    public UISprite itemSpriteLight;
    public UISprite itemSpriteWiper;

    public UILabel wiperRemainLabel;
    public UILabel lightRemainLabel;
    public UILabel bumperRemainLabel;

    public UILabel itemNameBumper;
    public UILabel itemNameLight;
    public UILabel itemNameWiper;

    /// <summary>
    /// Labels suffixed 1 and 2 belong to the first and second pack of each item; ItemList fills
    /// them.
    /// </summary>
    public UILabel itemTimeBumperLabel1;
    public UILabel itemTimeBumperLabel2;

    public UILabel itemCoinBumperLabel1;
    public UILabel itemCoinBumperLabel2;

    public UILabel itemTimeLightLabel1;
    public UILabel itemTimeLightLabel2;

    public UILabel itemCoinLightLabel1;
    public UILabel itemCoinLightLabel2;

    public UILabel itemTimeWiperLabel1;
    public UILabel itemTimeWiperLabel2;

    public UILabel itemCoinWiperLabel1;
    public UILabel itemCoinWiperLabel2;

    public UILabel btnGoLabel;

    public UILabel showCheckLabel;
    public GameObject showCheckObj;

    #endregion


    #region [Private Variables]

    /// <summary>
    /// Pack durations in seconds and coin prices, filled by ItemList and read by the matching OnBuy
    /// handlers; any id missing from the data leaves its pair at 0.
    /// </summary>
    private int itemTimeBumper1 = 0;
    private int itemTimeBumper2 = 0;
    private int itemTimeLight1 = 0;
    private int itemTimeLight2 = 0;
    private int itemTimeWiper1 = 0;
    private int itemTimeWiper2 = 0;

    private int itemCoinBumper1 = 0;
    private int itemCoinBumper2 = 0;
    private int itemCoinLight1 = 0;
    private int itemCoinLight2 = 0;
    private int itemCoinWiper1 = 0;
    private int itemCoinWiper2 = 0;

    #endregion


    #region [Life Cycle]

    public override void Start()
    {
        base.Start();

        // The checkbox starts unticked every time the popup opens.
        showCheckObj.SetActive(false);

        SetText();        
    }

    #endregion


    #region [Set]

    /// <summary>
    /// Rebuilds all text and item state; the buy handlers call it again after a purchase so prices,
    /// names and active state refresh.
    /// </summary>
    private void SetText()
    {
        titleLabel.text = GameManager.Instance.GetTextKey("popup_title_start_item");
        btnGoLabel.text = "START";
        showCheckLabel.text = GameManager.Instance.GetTextKey("show_check_today");

        ItemList();
    }

    /// <summary>
    /// Ids "1" and "2" fill the light packs, "3" and "4" the bumper, "5" and "6" the wiper, and
    /// only the first id of each pair sets the item name. Other ids are skipped, and if an id
    /// repeats, the later entry overwrites the earlier one.
    /// </summary>
    private void ItemList()
    {
        for (int i = 0; i < GameManager.Instance.carItemDatas.Count; i++)
        {
            switch (GameManager.Instance.carItemDatas[i].id)
            {
                case "1":
                    itemTimeLight1 = GameManager.Instance.carItemDatas[i].amount;
                    // Durations under an hour show whole minutes, longer ones whole hours, both
                    // truncated by integer division: 600 s shows 10 minutes and 5400 s shows 1
                    // hour.
                    itemTimeLightLabel1.text = itemTimeLight1 < 3600 ? string.Format(GameManager.Instance.GetTextKey("minute"), itemTimeLight1 / 60) : string.Format(GameManager.Instance.GetTextKey("hour"), itemTimeLight1 / 3600);
                    // The n0 format adds group separators and no decimals in the current culture,
                    // e.g. 12000 as 12,000 in en-US.
                    itemCoinLightLabel1.text = string.Format("{0:n0}", GameManager.Instance.carItemDatas[i].coin);
                    itemCoinLight1 = GameManager.Instance.carItemDatas[i].coin;
                    itemNameLight.text = GameManager.Instance.GetTextKey(GameManager.Instance.carItemDatas[i].name);
                    break;
                case "2":
                    itemTimeLight2 = GameManager.Instance.carItemDatas[i].amount;
                    itemTimeLightLabel2.text = itemTimeLight2 < 3600 ? string.Format(GameManager.Instance.GetTextKey("minute"), itemTimeLight2 / 60) : string.Format(GameManager.Instance.GetTextKey("hour"), itemTimeLight2 / 3600);
                    itemCoinLightLabel2.text = string.Format("{0:n0}", GameManager.Instance.carItemDatas[i].coin);
                    itemCoinLight2 = GameManager.Instance.carItemDatas[i].coin;
                    break;
                case "3":
                    itemNameBumper.text = GameManager.Instance.GetTextKey(GameManager.Instance.carItemDatas[i].name);
                    itemTimeBumper1 = GameManager.Instance.carItemDatas[i].amount;
                    itemTimeBumperLabel1.text = itemTimeBumper1 < 3600 ? string.Format(GameManager.Instance.GetTextKey("minute"), itemTimeBumper1 / 60) : string.Format(GameManager.Instance.GetTextKey("hour"), itemTimeBumper1 / 3600);
                    itemCoinBumperLabel1.text = string.Format("{0:n0}", GameManager.Instance.carItemDatas[i].coin);
                    itemCoinBumper1 = GameManager.Instance.carItemDatas[i].coin;
                    break;
                case "4":
                    itemTimeBumper2 = GameManager.Instance.carItemDatas[i].amount;
                    itemTimeBumperLabel2.text = itemTimeBumper2 < 3600 ? string.Format(GameManager.Instance.GetTextKey("minute"), itemTimeBumper2 / 60) : string.Format(GameManager.Instance.GetTextKey("hour"), itemTimeBumper2 / 3600);
                    itemCoinBumperLabel2.text = string.Format("{0:n0}", GameManager.Instance.carItemDatas[i].coin);
                    itemCoinBumper2 = GameManager.Instance.carItemDatas[i].coin;
                    break;
                case "5":
                    itemNameWiper.text = GameManager.Instance.GetTextKey(GameManager.Instance.carItemDatas[i].name);
                    itemTimeWiper1 = GameManager.Instance.carItemDatas[i].amount;
                    itemTimeWiperLabel1.text = itemTimeWiper1 < 3600 ? string.Format(GameManager.Instance.GetTextKey("minute"), itemTimeWiper1 / 60) : string.Format(GameManager.Instance.GetTextKey("hour"), itemTimeWiper1 / 3600);
                    itemCoinWiperLabel1.text = string.Format("{0:n0}", GameManager.Instance.carItemDatas[i].coin);
                    itemCoinWiper1 = GameManager.Instance.carItemDatas[i].coin;
                    break;
                case "6":
                    itemTimeWiper2 = GameManager.Instance.carItemDatas[i].amount;
                    itemTimeWiperLabel2.text = itemTimeWiper2 < 3600 ? string.Format(GameManager.Instance.GetTextKey("minute"), itemTimeWiper2 / 60) : string.Format(GameManager.Instance.GetTextKey("hour"), itemTimeWiper2 / 3600);
                    itemCoinWiperLabel2.text = string.Format("{0:n0}", GameManager.Instance.carItemDatas[i].coin);
                    itemCoinWiper2 = GameManager.Instance.carItemDatas[i].coin;
                    break;
            }

        }

        CheckCarItemRemain();
    }

    /// <summary>
    /// The CancelInvoke at the top drops any pending call, so repeated SetText calls never stack
    /// several one-second timers.
    /// </summary>
    private void CheckCarItemRemain()
    {
        CancelInvoke("CheckCarItemRemain");

        bool isAvailable = false;
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.WIPER))
        {
            itemSpriteWiper.spriteName = wiperSpriteEnable;
            wiperRemainLabel.gameObject.SetActive(true);
            // The remaining time is cast to int, dropping any fraction, before GetHourString
            // formats it.
            wiperRemainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarItemRemainTime(CarItemType.WIPER));
            isAvailable = true;
        }
        else
        {
            wiperRemainLabel.gameObject.SetActive(false);
            itemSpriteWiper.spriteName = wiperSpriteDisable;
        }

        if (GameManager.Instance.CheckCarItemEnable(CarItemType.LIGHT))
        {
            itemSpriteLight.spriteName = lightSpriteEnable;
            lightRemainLabel.gameObject.SetActive(true);
            lightRemainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarItemRemainTime(CarItemType.LIGHT));
            isAvailable = true;
        }
        else
        {
            lightRemainLabel.gameObject.SetActive(false);
            itemSpriteLight.spriteName = lightSpriteDisable;
        }


        if (GameManager.Instance.CheckCarItemEnable(CarItemType.BUMPER))
        {
            itemSpriteBumper.spriteName = bumperSpriteEnable;
            bumperRemainLabel.gameObject.SetActive(true);
            bumperRemainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarItemRemainTime(CarItemType.BUMPER));
            isAvailable = true;
        }
        else
        {
            bumperRemainLabel.gameObject.SetActive(false);
            itemSpriteBumper.spriteName = bumperSpriteDisable;
        }

        // Keeps ticking only while some item is active so the countdown labels update each second;
        // once every item has expired, the last call shows them disabled and schedules nothing.
        if (isAvailable)
        {
            Invoke("CheckCarItemRemain", 1);
        }
    }

    #endregion


    #region [Button]

    /// <summary>
    /// Close runs first, which may store today's date, and only then does MainManager check the key
    /// ticket.
    /// </summary>
    public void OnStart()
    {
        Close();

        MainManager.Instance.CheckKeyTicket();
    }

    /// <summary>
    /// Buying is refused while the bumper is still active, so packs never stack; a false return
    /// from UseCoin aborts with nothing charged, and on success both the player info and this popup
    /// are refreshed.
    /// </summary>
    public void OnBuyBumper1()
    {
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.BUMPER))
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_item_fail"));
            return;
        }

        if (!GameManager.Instance.UseCoin(itemCoinBumper1)) return;

        GameManager.Instance.ChargeCarItem(CarItemType.BUMPER, itemTimeBumper1);
        MainManager.Instance.UpdatePlayerInfo();
        SetText();
    }

    /// <summary>
    /// Same flow as OnBuyBumper1, using the second bumper pack's price and duration.
    /// </summary>
    public void OnBuyBumper2()
    {
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.BUMPER))
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_item_fail"));
            return;
        }

        if (!GameManager.Instance.UseCoin(itemCoinBumper2)) return;

        GameManager.Instance.ChargeCarItem(CarItemType.BUMPER, itemTimeBumper2);
        MainManager.Instance.UpdatePlayerInfo();
        SetText();
    }

    /// <summary>
    /// Same flow for the first light pack, blocked while the light is active.
    /// </summary>
    public void OnBuyLight1()
    {
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.LIGHT))
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_item_fail"));
            return;
        }

        if (!GameManager.Instance.UseCoin(itemCoinLight1)) return;

        GameManager.Instance.ChargeCarItem(CarItemType.LIGHT, itemTimeLight1);
        MainManager.Instance.UpdatePlayerInfo();
        SetText();
    }

    /// <summary>
    /// Same flow for the second light pack.
    /// </summary>
    public void OnBuyLight2()
    {
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.LIGHT))
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_item_fail"));
            return;
        }

        if (!GameManager.Instance.UseCoin(itemCoinLight2)) return;

        GameManager.Instance.ChargeCarItem(CarItemType.LIGHT, itemTimeLight2);
        MainManager.Instance.UpdatePlayerInfo();
        SetText();
    }


    /// <summary>
    /// Same flow for the first wiper pack, blocked while the wiper is active.
    /// </summary>
    public void OnBuyWiper1()
    {
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.WIPER))
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_item_fail"));
            return;
        }

        if (!GameManager.Instance.UseCoin(itemCoinWiper1)) return;

        GameManager.Instance.ChargeCarItem(CarItemType.WIPER, itemTimeWiper1);
        MainManager.Instance.UpdatePlayerInfo();
        SetText();
    }

    /// <summary>
    /// Same flow for the second wiper pack.
    /// </summary>
    public void OnBuyWiper2()
    {
        if (GameManager.Instance.CheckCarItemEnable(CarItemType.WIPER))
        {
            UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("buy_item_fail"));
            return;
        }

        if (!GameManager.Instance.UseCoin(itemCoinWiper2)) return;

        GameManager.Instance.ChargeCarItem(CarItemType.WIPER, itemTimeWiper2);
        MainManager.Instance.UpdatePlayerInfo();
        SetText();
    }

    /// <summary>
    /// Toggles the checkbox; only its state when the popup closes matters.
    /// </summary>
    public void OnCheckBtn()
    {
        showCheckObj.SetActive(!showCheckObj.activeSelf);
    }

    #endregion


    #region [Close]

    public override void Close()
    {
        base.Close();

        // When the box is ticked, GameManager.GetToday's value is saved under the ShowStartItem
        // key in PlayerPrefs after base.Close has run.
        if (showCheckObj.activeSelf)
        {
            PlayerPrefs.SetString("ShowStartItem", GameManager.Instance.GetToday());
        }
    }

    #endregion
}
