/*
 * Drives the city selection screen from a mode index 0 to 5, restored from PlayerPrefs on wake,
 * without building a page there. SetPage turns that index into background music, a city id and a
 * GameMode on the GameManager singleton, then highlights one focus button and spawns a fresh city
 * page prefab under cityObjParent. Each mode decides whether its page is enabled and which of the
 * buy or disabled panels shows, from the daily check, owned cities and the ticket count. The
 * chosen mode is written back to PlayerPrefs so the next visit reopens it, while Awake also starts
 * the antenna and treasure effects.
 */
using UnityEngine;
using Holoville.HOTween;

public class MainCityPage : MonoBehaviour {

	/// <summary>
	/// Values 0 to 5 map to daily, three hunt cities, extreme and panic; the same index picks the
	/// case in both switches and the entry in modeButtonFocus.
	/// </summary>
	public int currentMode;
	public GameObject[] modeButtonFocus;
	public Transform cityObjParent;
	public GameObject dailyObj;
	public GameObject hunt1Obj;
	public GameObject hunt2Obj;
	public GameObject hunt3Obj;
	public GameObject extremeObj;
	public GameObject panicObj;
	CityPageObject currentCityPage;

	public GameObject buyBtnObject;
	public GameObject disableBtnObject;
	public UILabel buyBtnNameLabel;
	public UILabel buyBtnCostLabel;
	public UILabel disableBtnLabel;
	public UILabel ticketRemainLabel;
	public Transform dailyCoinObj;
	public UISprite keySprite;
	public UILabel keyLabel;

	long nextEnableTime;

	public UISprite[] antennaSignalSprites;
	public BlingObject[] treasureBlingObject;
	public float signalTweenDuration = 0.5f;
	public float signalTweenDelay = 0.2f;

	void Awake(){
		if(PlayerPrefs.HasKey("CurrentCityMode")){
			currentMode = PlayerPrefs.GetInt("CurrentCityMode");
		}else{
			// With no saved mode, the page opens on mode 1, the hunt page that SetCityPage always
			// enables.
			currentMode = 1;
		}
		// The antenna wave restarts itself from its last tween, so it only needs starting once
		// here.
		BlingAntenna();
		BlingTreasure();
	}

	public void ClickMovie(){
		Application.OpenURL("https://social.example/game-page");
	}

	public void ClickModeDaily(){
		currentMode = 0;
		SetPage();
	}

	public void ClickModeHunt1(){
		currentMode = 1;
		SetPage();
	}

	public void ClickModeHunt2(){
		currentMode = 2;
		SetPage();
	}

	public void ClickModeHunt3(){
		currentMode = 3;
		SetPage();
	}

	public void ClickModeExtreme(){
		currentMode = 4;
		SetPage();
	}

	public void ClickModePanic(){
		currentMode = 5;
		SetPage();
	}

	public void SetModeButtonFocus(){
		for(int i = 0; i < modeButtonFocus.Length; i++){
			// Only the focus object whose index equals currentMode stays active; a mode past the
			// array's end leaves every one inactive.
			modeButtonFocus[i].SetActive(i == currentMode);
		}
	}

	public void SetPage(){
		// Modes 0, 1 and 4 use city 1, and 2 and 5 use city 2; the city set here is what
		// OnBuyClick later passes to BuyCity.
		switch(currentMode){
			case 0:
				GameManager.Instance.PlayBGM("bgm01");
				GameManager.Instance.currentCity = 1;
				GameManager.Instance.currentMode = GameMode.DAILY;
				break;
			case 1:
				GameManager.Instance.PlayBGM("bgm02");
				GameManager.Instance.currentCity = 1;
				GameManager.Instance.currentMode = GameMode.HUNT;
				break;
			case 2:
				GameManager.Instance.PlayBGM("bgm03");
				GameManager.Instance.currentCity = 2;
				GameManager.Instance.currentMode = GameMode.HUNT;
				break;
			case 3:
				GameManager.Instance.currentCity = 3;
				GameManager.Instance.currentMode = GameMode.HUNT;
				break;
			case 4:
				GameManager.Instance.PlayBGM("bgm04");
				GameManager.Instance.currentCity = 1;
				GameManager.Instance.currentMode = GameMode.EXTREME;
				break;
			case 5:
				GameManager.Instance.PlayBGM("bgm05");
				GameManager.Instance.currentCity = 2;
				GameManager.Instance.currentMode = GameMode.PANIC;
				break;
		}
		// GameManager state is set first, then the focus buttons, then a new page instance.
		SetModeButtonFocus();
		SetCityPage();
	}

	public void SetTicketLabel(){
		ticketRemainLabel.text = "x"+GameManager.Instance.playerData.ticket.ToString();	
	}

	public void SetKeyLabel(){
		// While the gold key's finish time is still ahead of the current time, the key shows as
		// free instead of the stored key count.
		if(GameManager.Instance.playerData.goldKeyFinishTime > GameManager.Instance.GetCurrentTime()){
			keySprite.spriteName = "key_shop_02";
			keyLabel.text = "Free";
		}else{
			keySprite.spriteName = "key_shop_01";
			keyLabel.text = "x"+GameManager.Instance.playerData.key.ToString();
		}
	}

	/// <summary>
	/// Bounces the daily coin up to 20, then down to 10 in local position, and calls itself again
	/// from the last tween's completion, so it loops only while CheckPlayDaily keeps returning
	/// true.
	/// </summary>
	void JumpCoin(){

		if(!GameManager.Instance.CheckPlayDaily())
			return;

		// SetCityPage calls this each time a page is shown, so the coin is first passed to
		// GameManager.RemoveTweenObject before a new chain starts.
		GameManager.Instance.RemoveTweenObject(dailyCoinObj);
		HOTween.To(dailyCoinObj,0.4f, new TweenParms().Prop("localPosition", new Vector3(0f,20f,0f)).Delay(0.5f).Ease(EaseType.EaseOutCirc).OnComplete(delegate() {
			HOTween.To(dailyCoinObj,0.4f, new TweenParms().Prop("localPosition", new Vector3(0f,10f,0f)).Ease(EaseType.EaseOutBounce).OnComplete(JumpCoin));
		}));

	}

	public void SetCityPage(){
		// Only one page clone exists at a time: the previous one is destroyed before the switch
		// creates another.
		if(currentCityPage != null){
			Destroy(currentCityPage.gameObject);
			currentCityPage = null;
		}

		switch(currentMode){
			case 0:
				currentCityPage = GetCityComponent(dailyObj);
				// For the daily page, the disabled panel stays visible whether play is allowed or
				// not; only its label switches between a description and the unavailable text.
				if(GameManager.Instance.CheckPlayDaily()){
					currentCityPage.SetEnable();
					disableBtnObject.SetActive(true);
					buyBtnObject.SetActive(false);
					disableBtnLabel.text = GameManager.Instance.GetTextKey("daily_desc");
				}else{
					currentCityPage.SetDisable();
					disableBtnObject.SetActive(true);
					disableBtnLabel.text = GameManager.Instance.GetTextKey("daily_disable");
					buyBtnObject.SetActive(false);
				}
				break;
			case 1:
				currentCityPage = GetCityComponent(hunt1Obj);
				currentCityPage.SetEnable();
				disableBtnObject.SetActive(false);
				buyBtnObject.SetActive(false);
			break;
			case 2:
				currentCityPage = GetCityComponent(hunt2Obj);
				// City 2 must be owned; otherwise the buy panel shows its name and price from
				// cityList[2], with n0 formatting grouping digits, so 15000 reads as 15,000 in an
				// English culture.
				if(GameManager.Instance.playerData.hasCity.Contains(2)){
					currentCityPage.SetEnable();
					disableBtnObject.SetActive(false);
					buyBtnObject.SetActive(false);
				}else{
					currentCityPage.SetDisable();
					disableBtnObject.SetActive(false);
					buyBtnObject.SetActive(true);
					buyBtnNameLabel.text = GameManager.Instance.cityList[2].name;
					buyBtnCostLabel.text = string.Format("{0:n0}",GameManager.Instance.cityList[2].price);
				}
			break;
			case 3:
				currentCityPage = GetCityComponent(hunt3Obj);
				// Mode 3 always shows a disabled page with the map_no text.
				currentCityPage.SetDisable();
				disableBtnObject.SetActive(true);
				buyBtnObject.SetActive(false);
				disableBtnLabel.text = GameManager.Instance.GetTextKey("map_no");
			break;
			case 4:
				currentCityPage = GetCityComponent(extremeObj);
				buyBtnObject.SetActive(false);
				// Extreme play needs at least one ticket.
				if(GameManager.Instance.playerData.ticket > 0){
					currentCityPage.SetEnable();
					disableBtnObject.SetActive(false);
				}else{
					currentCityPage.SetDisable();
					disableBtnObject.SetActive(true);
					disableBtnLabel.text = GameManager.Instance.GetTextKey("need_ticket");
				}
			break;
			case 5:
				currentCityPage = GetCityComponent(panicObj);
				buyBtnObject.SetActive(false);
				// Ownership of city 2 is checked before tickets, so a player lacking both sees
				// require_tokyo rather than need_ticket.
				if(GameManager.Instance.playerData.hasCity.Contains(2)){
					if(GameManager.Instance.playerData.ticket > 0){
						currentCityPage.SetEnable();
						disableBtnObject.SetActive(false);
					}else{
						currentCityPage.SetDisable();
						disableBtnObject.SetActive(true);
						disableBtnLabel.text = GameManager.Instance.GetTextKey("need_ticket");
					}
				}else{
					currentCityPage.SetDisable();
					disableBtnObject.SetActive(true);
					disableBtnLabel.text = GameManager.Instance.GetTextKey("require_tokyo");
				}
			break;
		}
		// JumpCoin returns at once unless daily play is available, so the coin only bounces then.
		JumpCoin();
		PlayerPrefs.SetInt("CurrentCityMode",currentMode);
	}

	void RemainTimeCheck(){
		if(nextEnableTime - GameManager.Instance.GetCurrentTime() < 0){
			disableBtnObject.SetActive(false);
			return;
		}
		disableBtnLabel.text = GameManager.Instance.GetTextKey("next_game_remain_time")+" "+GameManager.Instance.GetHourSecString((int)(nextEnableTime - GameManager.Instance.GetCurrentTime()));
		Invoke("RemainTimeCheck",1f);
	}

	public void OnBuyClick(){
		// Buys the city last set on GameManager by SetPage; for the buy panel shown in mode 2 that
		// is city 2.
		GameManager.Instance.BuyCity(GameManager.Instance.currentCity);
	}

	CityPageObject GetCityComponent(GameObject obj){
		// Setting the parent keeps the clone's world transform, so its local scale and position
		// are reset afterwards. The prefab must carry a CityPageObject, since SetCityPage calls
		// into the returned component straight away.
		GameObject newObj =  Instantiate(obj) as GameObject;
		newObj.transform.parent = cityObjParent;
		newObj.transform.localScale = Vector3.one;
		newObj.transform.localPosition = Vector3.zero;

		return newObj.GetComponent<CityPageObject>();
	}

	public void EngineStart(){
		// Requires SetCityPage to have run, because only it assigns currentCityPage.
		currentCityPage.EngineStart();
	}

	public void TestResetRemain(){
	}

	public void OnCommunity(){
		Application.OpenURL("https://community.example/game");
	}

	public void OnPromotion(){
		Application.OpenURL("https://store.example/developer");
	}

	void BlingAntenna(){
		for(int i = 0; i < antennaSignalSprites.Length; i++){
			// Each sprite starts at zero scale and full alpha, then grows and fades over
			// signalTweenDuration after a delay of index times signalTweenDelay, giving 0, 0.2 and
			// 0.4 seconds for three sprites with the default delay.
			int index = i;
			antennaSignalSprites[index].transform.localScale = Vector3.zero;
			antennaSignalSprites[index].alpha = 1f;
			// Only the last sprite's fade carries OnComplete, so the whole staggered wave restarts
			// once it ends; with an empty array nothing is started.
			if(index == antennaSignalSprites.Length-1){
				HOTween.To(antennaSignalSprites[index].transform,signalTweenDuration, new TweenParms().Prop("localScale", Vector3.one).Delay(index * signalTweenDelay));
				HOTween.To(antennaSignalSprites[index],signalTweenDuration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInCirc).Delay(index * signalTweenDelay).OnComplete(BlingAntenna));
			}else{
				HOTween.To(antennaSignalSprites[index].transform,signalTweenDuration, new TweenParms().Prop("localScale", Vector3.one).Delay(index * signalTweenDelay));
				HOTween.To(antennaSignalSprites[index],signalTweenDuration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInCirc).Delay(index * signalTweenDelay));
			}
		}
	}

	void BlingTreasure(){
		for(int i = 0; i < treasureBlingObject.Length; i++){
			treasureBlingObject[i].Bling();
		}
	}
	
	
}
