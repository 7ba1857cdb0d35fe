/*
 * Runs the main menu screen. Awake caches the on-screen and off-screen positions of the menu
 * panels, and Start calls init, which opens any needed popups, fills the car list and slides the
 * panels in. LoadedMyRank feeds a two-slot ranking ticker that then loops by itself through Invoke
 * and tween callbacks. Starting a race goes OnEngineStart, then CheckKeyTicket (directly or
 * through the start-item popup), then GameStart; that path spends a key or ticket, blocks input
 * and schedules the level load. The key and coin-bonus labels refresh themselves once a second
 * through repeating Invoke calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MainManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake and not cleared here, so Instance is null until this object's Awake has
	/// run.
	/// </summary>
	private static MainManager _instance;
	public static MainManager Instance {
		get {
			return _instance;		
		}
	}

	public GameObject rankChangeObj;
	public UIScrollView rankScroll;
	public MainRankingChangeListItem rankChangeItem1;
	public MainRankingChangeListItem rankChangeItem2;
	/// <summary>
	/// Index into rankingChangeDataList of the entry shown in the visible slot; it wraps back to 0
	/// after the last entry.
	/// </summary>
	int currentRankingItemCount = 0;
	/// <summary>
	/// Filled only by LoadedMyRank, and read by GetMyRank and the ticker.
	/// </summary>
	List<RankingChangeData> rankingChangeDataList = new List<RankingChangeData>();
	/// <summary>
	/// The ticker uses three fixed spots: item1's scene position is the shown spot and item2's is
	/// the waiting spot. The hide spot mirrors the waiting spot's y, so a waiting y of -30 gives a
	/// hide y of 30.
	/// </summary>
	Vector3 rankingItemHidePos;
	Vector3 rankingItemShowPos;
	Vector3 rankingItemInitPos;
	/// <summary>
	/// Seconds each ranking entry stays still before the one-second slide to the next entry.
	/// </summary>
	public float rankingChangeViewTime = 2.0f;

	private void Awake()
	{
		_instance = this;

		// With no car chosen, the first car the player owns becomes current; hasCar must hold at
		// least one id that is a key of carList.
		if (GameManager.Instance.currentCar == null)
		{
			GameManager.Instance.currentCar = GameManager.Instance.carList[GameManager.Instance.playerData.hasCar[0]];
		}

		// The AudioListener is added only when the UI manager's first child lacks one, so running
		// Awake again does not add a second listener.
		if(UIManager.Instance.transform.GetChild(0).GetComponent<AudioListener>()==null)
		{
			UIManager.Instance.transform.GetChild(0).gameObject.AddComponent<AudioListener>();
		}

		// Show positions are the panels' scene positions. Hide positions push the top panel up by
		// topObjHeight and the bottom panel down by bottomObjHeight, so a top at y 300 with height
		// 100 hides at y 400. ShowMenu snaps to these values, so they must be cached before init
		// runs.
		topObjShowPos = topObj.transform.localPosition;
		bottomObjShowPos = bottomObj.transform.localPosition;
		topObjHidePos = new Vector3(topObjShowPos.x, topObjShowPos.y + topObjHeight, topObjShowPos.z);
		bottomObjHidePos = new Vector3(bottomObjShowPos.x, bottomObjShowPos.y - bottomObjHeight, bottomObjShowPos.z);
		
		// The car list acts as the left panel and slides out to the left by leftObjWidth; the
		// garage page acts as the right panel.
		leftObjShowPos = carListObject.transform.localPosition;
		leftObjHidePos = new Vector3(leftObjShowPos.x - leftObjWidth, leftObjShowPos.y, leftObjShowPos.z);
		
		rightObjShowPos = garagePage.transform.localPosition;
		rightObjHidePos = new Vector3(rightObjShowPos.x + rightObjWidth, rightObjShowPos.y, rightObjShowPos.z);

		rankingItemShowPos = rankChangeItem1.transform.localPosition;
		rankingItemInitPos = rankChangeItem2.transform.localPosition;
		rankingItemHidePos = new Vector3(rankingItemInitPos.x, -rankingItemInitPos.y, rankingItemInitPos.z);
		
		// Ranks are requested only when Google Play is already connected.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			GPGSManager.Instance.LoadMyRank();
		}
	}

	/// <summary>
	/// Linear search by id over the last loaded ranks. It returns 0 when the id is absent or
	/// nothing has loaded yet.
	/// </summary>
	public int GetMyRank(int id)
	{
		foreach (RankingChangeData data in rankingChangeDataList)
		{
			if (data.id.Equals(id))
			{
				return data.currentRank;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Replaces the list with the dictionary's values in enumeration order, resets the ticker to
	/// the first entry and starts it. The dictionary needs at least one entry, because
	/// SetRankingItemData reads index 0.
	/// </summary>
	public void LoadedMyRank(Dictionary<string, RankingChangeData> rankingChangeDatas)
	{
		rankChangeObj.SetActive(true);
		rankingChangeDataList.Clear();
		
		foreach (KeyValuePair<string, RankingChangeData> data in rankingChangeDatas)
		{
			rankingChangeDataList.Add(data.Value);
		}
		
		currentRankingItemCount = 0;
		SetRankingItemData();
	}

	/// <summary>
	/// Snaps both slots back to their start spots and loads them with the current and next entries.
	/// With 3 entries and index 2, the next entry wraps to index 0; with 1 entry, both slots show
	/// it. ChangeRankingItem is then scheduled after rankingChangeViewTime.
	/// </summary>
	void SetRankingItemData()
	{
		rankChangeItem1.transform.localPosition = rankingItemShowPos;
		rankChangeItem2.transform.localPosition = rankingItemInitPos;

		rankChangeItem1.SetData(rankingChangeDataList[currentRankingItemCount]);
		if (currentRankingItemCount >= rankingChangeDataList.Count - 1)
		{
			rankChangeItem2.SetData(rankingChangeDataList[0]);
		}
		else
		{
			rankChangeItem2.SetData(rankingChangeDataList[currentRankingItemCount + 1]);
		}

		Invoke("ChangeRankingItem", rankingChangeViewTime);
	}

	/// <summary>
	/// Over one second, item1 slides to the hide spot and item2 slides into the shown spot. On
	/// completion the index advances with wrap-around, and SetRankingItemData snaps item1 back
	/// holding the entry item2 just showed, so the swap is not visible and the loop continues.
	/// </summary>
	void ChangeRankingItem()
	{
		HOTween.To(rankChangeItem1.transform, 1.0f, new TweenParms()
		           .Prop("localPosition", rankingItemHidePos)
		           );

		HOTween.To(rankChangeItem2.transform, 1.0f, new TweenParms()
		           .Prop("localPosition", rankingItemShowPos)
		           .OnComplete(() =>
		            {
						currentRankingItemCount++;
						if (currentRankingItemCount >= rankingChangeDataList.Count)
						{
							currentRankingItemCount = 0;
						}
						SetRankingItemData();
		           })
		           );
	}


	/// <summary>
	/// Starts false so that init's ShowMenu(true) slides the panels in; ShowMenu uses it to ignore
	/// a request for the state it is already in.
	/// </summary>
	bool isMenuShow = false;
	public GameObject topObj;
	public GameObject bottomObj;
	
	public float topObjHeight;
	public float bottomObjHeight;
	
	Vector3 topObjHidePos;
	Vector3 topObjShowPos;
	Vector3 bottomObjHidePos;
	Vector3 bottomObjShowPos;
	

	public GameObject rightObj;
	public float leftObjWidth;
	public float rightObjWidth;

	Vector3 leftObjHidePos;
	Vector3 leftObjShowPos;
	Vector3 rightObjHidePos;
	Vector3 rightObjShowPos;

	public GameObject googleLoginObj;

	/// <summary>
	/// Each panel first jumps to the opposite end and then tweens for 0.5 seconds to the target.
	/// Toggling during a running slide therefore restarts it from the far end.
	/// </summary>
	public void ShowMenu(bool isShow)
	{
		if (isMenuShow == isShow) return;
		isMenuShow = isShow;
		
		if (isShow)
		{
			topObj.transform.localPosition = topObjHidePos;
			bottomObj.transform.localPosition = bottomObjHidePos;
			carListObject.transform.localPosition = leftObjHidePos;
			garagePage.transform.localPosition = rightObjHidePos;
			
			HOTween.To(topObj.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", topObjShowPos)
			           );
			HOTween.To(bottomObj.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", bottomObjShowPos)
			           );
			HOTween.To(carListObject.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", leftObjShowPos)
			           );
			HOTween.To(garagePage.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", rightObjShowPos)
			           );
		}
		else
		{
			topObj.transform.localPosition = topObjShowPos;
			bottomObj.transform.localPosition = bottomObjShowPos;
			carListObject.transform.localPosition = leftObjShowPos;
			garagePage.transform.localPosition = rightObjShowPos;
			
			HOTween.To(topObj.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", topObjHidePos)
			           );
			HOTween.To(bottomObj.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", bottomObjHidePos)
			           );
			HOTween.To(carListObject.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", leftObjHidePos)
			           );
			HOTween.To(garagePage.transform, 0.5f, new TweenParms()
			           .Prop("localPosition", rightObjHidePos)
			           );
		}
	}
	
	public MainGaragePage garagePage;
	public MainCityPage cityPage;
	public MainCarListObject carListObject;
	
	public UISprite btnRankingSprite;
	public UISprite btnChallengeSprite;
	public UISprite btnShopSprite;
	
	
	public MainActiveMenu currentActiveMenu;
	/// <summary>
	/// Serialized so the starting page can be set in the inspector; init passes it to SetPage.
	/// </summary>
	[SerializeField] private MainPage currentMainPage;
	
	public Transform bottomBaloonObj;
	public UILabel bottomBaloonLabel;
	
	public UICamera uiCam;
	public bool isActive = false;

	

	public UITexture playerTexture;
	public UILabel playerNameLabel;
	public Texture2D mechanicPic;
	public Texture2D shooterPic;
	public Texture2D crazyPic;
	
	public UILabel keyNumLabel;
	public UILabel keyRemainLabel;
	
	public UILabel coinRemainLabel;
	public float engineEffectTime = 0.2f;
	public float engineEffectLastTime = 0.5f;
	public int engineEffectTotalcount = 9;
	
	public UISprite playerTypeSprite;
	public UILabel playerTypeLabel;

	public UISprite keySprite;

	/// <summary>
	/// Set once CheckKeyTicket commits to a race; it makes OnEngineStart and SetActive return
	/// early, and only init clears it.
	/// </summary>
	bool isEngineStarting = false;

	/// <summary>
	/// Each call rebuilds the whole screen. Ticket, daily-bonus, job-select and language popups are
	/// checked first, then player info, car list, panel slide-in and the saved page. After that it
	/// refreshes an open settings popup, closes loading, starts the balloon bounce and sets up the
	/// coin-bonus badge.
	/// </summary>
	public void init()
	{
		GameManager.DebugLog("init  " + GameManager.Instance.playerData.type);

		isEngineStarting = false;
		if (GameManager.Instance.playerData == null)
		{
			GameManager.Instance.UpdatePlayerData();
		}
		
		GameManager.Instance.CheckTicket();

		if (GameManager.Instance.CheckDailyBonus())
		{
			UIManager.Instance.OpenDailyBonus();
		}

		// A job type of 0 means no job has been chosen yet; UpdatePlayerInfo treats it the same
		// way.
		if (GameManager.Instance.playerData.type == 0)
		{
			UIManager.Instance.OpenSelectType();
		}

		// The language popup keeps appearing until the "SettingLocale" preference has been stored.
		if (!PlayerPrefs.HasKey("SettingLocale"))
		{
			UIManager.Instance.OpenSelectLanguage();
		}
		
		UpdatePlayerInfo();

		carListObject.SetList();
		garagePage.SetText();

		ShowMenu(true);
		SetPage(currentMainPage);

		if(UIManager.Instance.GetCurrentPopup()!=null && UIManager.Instance.GetCurrentPopup().GetComponent<PopupSettings>()!=null)
		{
			UIManager.Instance.GetCurrentPopup().GetComponent<PopupSettings>().SetText();
		}

		UIManager.Instance.CloseLoading();

		JumpBaloon();
		// While the coin bonus is on, CheckCoinBonusRemain keeps the badge visible and rechecks
		// every second.
		if (GameManager.Instance.isCoinBonus)
		{
			CheckCoinBonusRemain();
		}
		else
		{
			coinBonusObj.SetActive(false);
		}
	}

	/// <summary>
	/// Bounces the balloon between y 130 and y 120. At exactly 130 it tweens to 120 with no delay;
	/// at any other y it waits 0.2 seconds and tweens to 130. OnComplete calls this method again,
	/// so the bounce never stops. Removing the old tween first keeps repeated calls from stacking
	/// tweens.
	/// </summary>
	void JumpBaloon()
	{
		GameManager.Instance.RemoveTweenObject(bottomBaloonObj);
		HOTween.To(bottomBaloonObj, 0.3f, new TweenParms()
		           .Prop("localPosition", new PlugVector3Y(bottomBaloonObj.localPosition.y == 130 ? 120 : 130))
		           .Delay(bottomBaloonObj.localPosition.y == 130 ? 0 : 0.2f)
		           .Ease(EaseType.Linear)
		           .OnComplete(JumpBaloon)
		           );
	}

	public void UpdateCar()
	{
		garagePage.SetData(GameManager.Instance.currentCar);
		carListObject.UpdateCar();
	}

	/// <summary>
	/// While the gold key is active, this shows "Free" with the remaining time, for example 3700
	/// seconds passed to GetHourSecString. Otherwise it shows the key count and the time to the
	/// next key, or "MAX" when nextKeyRegenTime is 0. It reschedules itself every second except in
	/// the "MAX" case, where polling stops.
	/// </summary>
	void RemainTimeCheck()
	{
		if (GameManager.Instance.playerData.goldKeyFinishTime > GameManager.Instance.GetCurrentTime())
		{
			keySprite.spriteName = "top_UI_key";
			keyNumLabel.text = "Free";
			keyRemainLabel.text = GameManager.Instance.GetHourSecString((int)(GameManager.Instance.playerData.goldKeyFinishTime - GameManager.Instance.GetCurrentTime()));
			Invoke("RemainTimeCheck", 1);
		}
		else
		{
			keySprite.spriteName = "btn_key";
			keyNumLabel.text = GameManager.Instance.playerData.key.ToString();
			if (GameManager.Instance.playerData.nextKeyRegenTime == 0)
			{
				keyRemainLabel.text = "MAX";
			}
			else
			{
				keyRemainLabel.text = GameManager.Instance.GetTimeString((int)(GameManager.Instance.playerData.nextKeyRegenTime - GameManager.Instance.GetCurrentTime()));
				Invoke("RemainTimeCheck", 1);
			}
		}
	}
	
	/// <summary>
	/// The selected button uses the "_2" sprite variant. MakePixelPerfect resizes each sprite to
	/// its own native size after the swap.
	/// </summary>
	public void SetMainActiveMenu(MainActiveMenu menu)
	{
		currentActiveMenu = menu;
		btnRankingSprite.spriteName = menu == MainActiveMenu.Ranking ? "btn_rank_2" : "btn_rank";
		btnRankingSprite.MakePixelPerfect();
		btnChallengeSprite.spriteName = menu == MainActiveMenu.Challenge ? "btn_achievement_2" : "btn_achievement";
		btnChallengeSprite.MakePixelPerfect();
		btnShopSprite.spriteName = menu == MainActiveMenu.Shop ? "btn_shop_2" : "btn_shop";
		btnShopSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Start runs after every Awake, so the cached panel positions exist when init calls ShowMenu.
	/// </summary>
	void Start()
	{
		init();

		
		GameManager.DebugLog("MainManager.init Complete");
		GameManager.DebugLog(GameManager.Instance.preLevel + " || " + isActive + " || " + GameManager.Instance.isReadyInterstial);
		
	}


	public void SetRankingList()
	{
	}

	/// <summary>
	/// Ownership is not checked here; OnEngineStart rejects a car the player does not own.
	/// </summary>
	public void SelectCar(int carId)
	{
		GameManager.Instance.currentCar = GameManager.Instance.carList[carId];
		garagePage.SetData(GameManager.Instance.carList[carId]);
	}
	
	/// <summary>
	/// An unknown current city falls back to city 1, which also keeps the cityList lookups here and
	/// in SetToggleButton from missing.
	/// </summary>
	public void SetPage(MainPage page)
	{
		if (GameManager.Instance.cityList.ContainsKey(GameManager.Instance.currentCity) == false)
		{
			GameManager.Instance.currentCity = 1;
			cityPage.currentMode = 1;
		}
		currentMainPage = page;
		SetToggleButton();
		GameManager.DebugLog("MainManager.SetPage   " + page);
		carListObject.gameObject.SetActive(page == MainPage.Garrage);
		garagePage.gameObject.SetActive(page == MainPage.Garrage);
		cityPage.gameObject.SetActive(page == MainPage.CityShop);
		switch (page)
		{
		case MainPage.Garrage:
			// The garage shows the car selected in the list when its id is a valid carList key,
			// and otherwise the current car.
			garagePage.SetData(GameManager.Instance.carList.ContainsKey(carListObject.currentCarSelectNum) ? GameManager.Instance.carList[carListObject.currentCarSelectNum] : GameManager.Instance.currentCar);
			// The background is loaded from Resources under "Graphic/Stage/" plus the city's
			// texture name; Resources.Load returns null when the asset is absent.
			garagePage.SetBg(Resources.Load("Graphic/Stage/" + GameManager.Instance.cityList[GameManager.Instance.currentCity].texture) as Texture2D);
			carListObject.CenterCurrnetCar();
			bottomBaloonLabel.text = GameManager.Instance.GetTextKey("baloonTextGarage");
			break;
		case MainPage.CityShop:
			cityPage.SetPage();
			bottomBaloonLabel.text = GameManager.Instance.GetTextKey("baloonTextStage");

			break;
		}
	}

	public void BuyCar(CarData data)
	{
		UIManager.Instance.OpenCarInfo(data);
	}

	/// <summary>
	/// Once a race is starting, calls are ignored so input stays blocked. Mask 1 &lt;&lt; 10 lets
	/// only layer 10 receive UI events, and 0 blocks all of them.
	/// </summary>
	public void SetActive(bool isActive)
	{
		GameManager.DebugLog("MainManager.SetActive!!  isActive = " + isActive);
		
		if (isEngineStarting) return;

		this.isActive = isActive;

		if (isActive)
		{
			uiCam.eventReceiverMask = (1 << 10);
		}
		else
		{
			uiCam.eventReceiverMask = 0;
		}
	}

	/// <summary>
	/// A null texture falls back to the portrait for the player's job, and an unmatched job leaves
	/// the current texture. A given texture also re-enables the texture object.
	/// </summary>
	public void SetPlayerPicture(Texture2D texture)
	{
		if (playerTexture == null)
		{
			return;
		}
		if (texture == null)
		{
			switch ((JobType)GameManager.Instance.playerData.type)
			{
			case JobType.MECHANIC:
				playerTexture.mainTexture = mechanicPic;
				break;
			case JobType.SHOOTER:
				playerTexture.mainTexture = shooterPic;
				break;
			case JobType.CRAZY:
				playerTexture.mainTexture = crazyPic;
				break;
			}
		}
		else
		{
			playerTexture.gameObject.SetActive(true);
			playerTexture.mainTexture = texture;
		}
	}

	public void SetPlayerName(string name)
	{
		playerNameLabel.text = name;
	}

	public void TestResetGoldKeyTime()
	{
		GameManager.Instance.playerData.goldKeyFinishTime = 0;
		GameManager.Instance.SavePlayerData();
	}

	/// <summary>
	/// Refreshes everything tied to player data: portrait, name, job badge, key timer, page labels
	/// and coin count. It also closes popups whose reason has gone and shows the login button only
	/// while disconnected.
	/// </summary>
	public void UpdatePlayerInfo()
	{
		UserData data = GameManager.Instance.playerData;
		SetPlayerPicture(GameManager.Instance.playerPic);
		SetPlayerName(GameManager.Instance.playerData.name);
		switch ((JobType)data.type)
		{
		case JobType.MECHANIC:
			playerTypeSprite.gameObject.SetActive(true);
			playerTypeSprite.spriteName = "icon_mechanic_44x44";
			playerTypeLabel.text = GameManager.Instance.GetTextKey("mechanic");
			break;
		case JobType.SHOOTER:
			playerTypeSprite.gameObject.SetActive(true);
			playerTypeSprite.spriteName = "icon_shooter_44x44";
			playerTypeLabel.text = GameManager.Instance.GetTextKey("shooter");
			break;
		case JobType.CRAZY:
			playerTypeSprite.gameObject.SetActive(true);
			playerTypeSprite.spriteName = "icon_crazy_44x44";
			playerTypeLabel.text = GameManager.Instance.GetTextKey("crazy");
			break;
		default:
			playerTypeSprite.gameObject.SetActive(false);
			playerTypeLabel.text = GameManager.Instance.GetTextKey("job_no");
			break;
		}

		if(currentMainPage == MainPage.CityShop)
		{
			cityPage.SetTicketLabel();
			cityPage.SetKeyLabel();
		}

		RemainTimeCheck();
		
		switch (currentMainPage)
		{
		case MainPage.CityShop:
		    cityPage.SetKeyLabel();
			break;
		case MainPage.Garrage:
			garagePage.CheckCarItemRemain();
			break;
		}
		
		// The "n0" format adds group separators and no decimals, so 1234567 becomes "1,234,567" in
		// an English culture.
		coinRemainLabel.text = string.Format("{0:n0}", data.coin);

		if (GameManager.Instance.CheckDailyBonus() == false)
		{
			UIManager.Instance.CloseDailyBonusPopup();
		}

		if (GameManager.Instance.playerData.type != 0)
		{
			UIManager.Instance.CloseSelectJobPopup();
		}

		googleLoginObj.SetActive(!(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED));
	}

	public void OnViewJob()
	{
		UIManager.Instance.OpenViewType();
	}
	
	public void OnCoinBuy()
	{
	}
	
	public void OnKeyBuy()
	{
		UIManager.Instance.OpenShop(ShopItemType.KEY);
	}

	void OpenShop()
	{
		SetMainActiveMenu(MainActiveMenu.Shop);
		UIManager.Instance.OpenShop(ShopItemType.COIN);
	}

	public void OnBtnShop()
	{
		OpenShop();
	}

	public void OnBtnRanking()
	{
		SetMainActiveMenu(MainActiveMenu.Ranking);
		UIManager.Instance.OpenRanking();
	}

	public void OnBtnChallange()
	{
		SetMainActiveMenu(MainActiveMenu.Challenge);
		GPGSManager.Instance.OpenAchieve();
	}

	public void OnGoogleLogin()
	{
		UIManager.Instance.OpenLoadingSmall();
		GPGSManager.Instance.ConnectService();
	}

	public void OnBtnSettings()
	{
		UIManager.Instance.OpenSettings();
	}

	public void OnBtnPlayer()
	{
		UIManager.Instance.OpenPlayerLicense(GameManager.Instance.playerData);
	}

	/// <summary>
	/// Daily mode needs CheckPlayDaily to pass. Other modes need the current city to be owned, and
	/// the warning shows the city's name or an empty string. The owned-car check runs in every mode
	/// that gets past the daily check. When both checks pass, the start-item popup opens if needed;
	/// otherwise CheckKeyTicket runs at once.
	/// </summary>
	public void OnEngineStart()
	{
		GameManager.DebugLog("OnEngineStart!!  " + GameManager.Instance.currentMode + "//" + GameManager.Instance.currentCity);

		if (isEngineStarting) return;

		bool isGameStart = false;

		switch(GameManager.Instance.currentMode)
		{
		case GameMode.DAILY:
		{
			bool isPlayableDaily = GameManager.Instance.CheckPlayDaily();
			if(isPlayableDaily==false)
			{
				UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("daily_disable"));
				return;
			}
			else
			{
				isGameStart = true;	
			}
			break;
		}
		default:
			if (GameManager.Instance.playerData.hasCity.Contains(GameManager.Instance.currentCity) == false)
			{
				isGameStart = false;
				UIManager.Instance.OpenMessage(string.Format(GameManager.Instance.GetTextKey("warning_no_city"), GameManager.Instance.cityList.ContainsKey(GameManager.Instance.currentCity) ? GameManager.Instance.cityList[GameManager.Instance.currentCity].name : string.Empty));
			}
			else
			{
				isGameStart = true;
			}
			break;
		}

		if (GameManager.Instance.HasCar(GameManager.Instance.currentCar) == false)
		{
			isGameStart = false;
			UIManager.Instance.OpenMessage(string.Format(GameManager.Instance.GetTextKey("warning_no_car"), GameManager.Instance.currentCar.carName));
		}
		
		if (isGameStart)
		{
			if (GameManager.Instance.CheckShowStartItem())
			{
				UIManager.Instance.OpenStartItem();	
			}
			else
			{
				CheckKeyTicket();	
			}
			
		}
	}

	/// <summary>
	/// Hunt spends a key, Extreme and Panic spend a ticket, and other modes are free. A failed
	/// spend does nothing further here. SetActive(false) must come before isEngineStarting is set,
	/// because SetActive returns early once the flag is true.
	/// </summary>
	public void CheckKeyTicket()
	{
		bool isGameStart = false;

		switch (GameManager.Instance.currentMode)
		{
		case GameMode.HUNT:
			isGameStart = GameManager.Instance.UseKey();
			break;
		case GameMode.EXTREME:
		case GameMode.PANIC:
			isGameStart = GameManager.Instance.UseTicket();
			break;
		default:
			isGameStart = true;
			break;
		}

		if (isGameStart)
		{
			SetActive(false);
			GameManager.Instance.PlayGameMode(GameManager.Instance.currentMode);
			isEngineStarting = true;
			GameStart();
		}
	}

	/// <summary>
	/// After counting the play and starting the engine animation on the visible page, loading opens
	/// at 2.2 seconds and the level loads at 2.3 seconds, so the loading screen is already up when
	/// the scene changes.
	/// </summary>
	void GameStart()
	{
		GameManager.Instance.currentPlayedGameCount++;
		
		switch (currentMainPage)
		{
		case MainPage.CityShop:
			cityPage.EngineStart();
			break;
		default:
			garagePage.EngineStart();
			break;
		}

		Invoke("OepnLoading", 2.2f);
		Invoke("ActuallyGameStart", 2.3f);
	}

	void OepnLoading()
	{
		UIManager.Instance.OpenLoading();
	}

	void ActuallyGameStart()
	{
		GameManager.Instance.LoadStage(GameManager.Instance.currentCity);
		GameManager.Instance.LoadLevel(CustomLevel.DRIVE);
	}

	public GameObject cheatCodeInputObj;
	public UILabel cheatLabel;

	int cheatOnCnt = 0;

	/// <summary>
	/// The typed text is compared with a fixed string to turn on test mode; the input closes either
	/// way.
	/// </summary>
	public void SubmitCheatCode()
	{
		GameManager.DebugLog("SubmitCheatCode!!");
		if (cheatLabel.text.Equals("<TEST_MODE_CODE>"))
		{
			GameManager.Instance.isTestMode = true;
		}
		cheatCodeInputObj.SetActive(false);
	}

	/// <summary>
	/// Five taps within one second of the first tap open the code input. The first tap schedules
	/// cheatOnReset after one second; if taps two to five arrive before it runs, the count reaches
	/// 5 and the input opens with an empty value.
	/// </summary>
	public void OnCheat()
	{
		if (cheatOnCnt == 0)
		{
			Invoke("cheatOnReset", 1);
		}
		cheatOnCnt++;
		if (cheatOnCnt >= 5)
		{
			cheatOnCnt = 0;
			cheatCodeInputObj.SetActive(true);
			cheatCodeInputObj.GetComponent<UIInput>().enabled = true;
			cheatCodeInputObj.GetComponent<UIInput>().value = string.Empty;
		}
	}

	void cheatOnReset()
	{
		cheatOnCnt = 0;
	}

	string tempCheatCode = string.Empty;
	/// <summary>
	/// The input is disabled so the status message cannot be edited. The message appears after 0.1
	/// seconds and hides one second after that.
	/// </summary>
	public void CheatOn(string cheatcode, bool isOn)
	{
		tempCheatCode = isOn ? cheatcode + " mode is ON!!" : cheatcode + " mode is OFF!!";
		cheatCodeInputObj.GetComponent<UIInput>().enabled = false;
		Invoke("cheatShowOn", 0.1f);
	}

	void cheatShowOn()
	{
		cheatCodeInputObj.SetActive(true);
		cheatLabel.text = tempCheatCode;
		Invoke("cheatShowOff", 1);
	}

	void cheatShowOff()
	{
		cheatCodeInputObj.SetActive(false);
	}

	public UITexture toggleCarTexture;
	public UISprite toggleCitySprite;
	public UILabel toggleNameLabel;

	/// <summary>
	/// Flips the page: CityShop goes to Garrage and the others go to CityShop.
	/// </summary>
	public void ToggleGarageCity()
	{
		// SetPage also calls SetToggleButton, so the toggle's icon and label follow the new page.
		SetPage(currentMainPage == MainPage.CityShop ? MainPage.Garrage : MainPage.CityShop);
	}

	/// <summary>
	/// On the garage page the toggle shows the current mode or city. Hunt uses "stage_01" for city
	/// 1 and "stage_02" for any other city. On the city page the toggle shows the current car's
	/// texture and name.
	/// </summary>
	void SetToggleButton()
	{
		toggleCarTexture.gameObject.SetActive(currentMainPage == MainPage.CityShop);
		toggleCitySprite.gameObject.SetActive(currentMainPage == MainPage.Garrage);

		switch (currentMainPage)
		{
		case MainPage.Garrage:
			switch (GameManager.Instance.currentMode)
			{
			case GameMode.DAILY:
				toggleCitySprite.spriteName = "bottom_daily";
				toggleNameLabel.text = "Daily";
				break;
			case GameMode.HUNT:
				toggleCitySprite.spriteName = GameManager.Instance.currentCity == 1 ? "stage_01" : "stage_02";
				toggleNameLabel.text = GameManager.Instance.cityList[GameManager.Instance.currentCity].name;
				break;
			case GameMode.EXTREME:
				toggleCitySprite.spriteName = "bottom_extreme";
				toggleNameLabel.text = "Extreme";
				break;
			case GameMode.PANIC:
				toggleCitySprite.spriteName = "bottom_panic";
				toggleNameLabel.text = "Panic";
				break;
			}
			break;
		case MainPage.CityShop:
			toggleCarTexture.mainTexture = Resources.Load("Graphic/Car/" + GameManager.Instance.currentCar.texture) as Texture2D;
			toggleCarTexture.MakePixelPerfect();
			toggleNameLabel.text = GameManager.Instance.currentCar.carName;
			break;
		}
	}

	public GameObject coinBonusObj;

	/// <summary>
	/// The badge stays on and rechecks each second while the coin bonus lasts, then hides and stops
	/// polling.
	/// </summary>
	void CheckCoinBonusRemain()
	{
		if (GameManager.Instance.isCoinBonus) {
			coinBonusObj.SetActive (true);
			Invoke ("CheckCoinBonusRemain", 1);
		} else {
			coinBonusObj.SetActive (false);
		}
	}

	/// <summary>
	/// Holds one test banner. Each test button destroys the previous banner before creating a new
	/// one with its own position and size.
	/// </summary>
	private GoogleMobileAdBanner banner;

	/// <summary>
	/// Creates a medium-rectangle banner anchored middle-left; the other buttons place banners by
	/// coordinates instead of an anchor.
	/// </summary>
	public void OnTestBtn1() {
		if (banner!=null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner (banner.id);
			banner = null;
		}
		banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (TextAnchor.MiddleLeft, GADBannerSize.MEDIUM_RECTANGLE);
	}

	public void OnTestBtn2() {
		if (banner!=null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner (banner.id);
			banner = null;
		}
		banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (0, 0, GADBannerSize.FULL_BANNER);
	}

	public void OnTestBtn3() {
		if (banner!=null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner (banner.id);
			banner = null;
		}
		banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (0,0, GADBannerSize.BANNER);
	}

	public void OnTestBtn4() {
		if (banner!=null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner (banner.id);
			banner = null;
		}
		banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (100,100, GADBannerSize.FULL_BANNER);
	}

	public void OnTestBtn5() {
		if (banner!=null) {
			SA_Singleton<AndroidAdMobController>.instance.DestroyBanner (banner.id);
			banner = null;
		}
		banner = SA_Singleton<AndroidAdMobController>.instance.CreateAdBanner (300,300, GADBannerSize.MEDIUM_RECTANGLE);
	}
}
