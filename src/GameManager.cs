/*
 * Keeps one persistent, game-wide controller. It loads static game tables from Resources JSON,
 * holds the player's save record, and handles coins, keys, tickets, car and city ownership,
 * records, achievements, ads, scene changes and sound. Start runs Init, which loads text, stages,
 * models, shop items, rankings and challenges, then leaves loading at LOAD_PLAYERDATA.
 * SetPlayerData and UpdatePlayerData must run before the car, city, key and record methods, which
 * read the player record directly. Time checks use a seconds counter that SetCurrentTime seeds and
 * a self-rescheduling Invoke advances once per second. Key regeneration happens lazily whenever
 * the playerData property is read, so code that uses the private _playerData field skips it.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using JsonFx.Json;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour {

	public float bombCoolTime = 5f;
	/// <summary>
	/// carSalePeriod, carSaleTermA and carSaleTermB drive the sale cycle in CheckSaleCar. Like
	/// coinBonusTime, chargeTime and goldKeyAmount, they are added to or compared with
	/// GetCurrentTime, so they count seconds; BuyCar likewise turns days into seconds with 86400.
	/// </summary>
	public int carSalePeriod = 86400;
	public int carSaleTermA = 432000;
	public int carSaleTermB = 259200;
	public int coinBonusTime = 43200;
	public int extremeDelay = 21600;
	public int panicDelay = 21600;
	/// <summary>
	/// chargeTime is the wait for each regenerated key, and maxKey is the cap that regeneration and
	/// ChargeKey fill up to. A nextKeyRegenTime of 0 marks that no regeneration is pending.
	/// </summary>
	public int chargeTime = 600;
	public int maxKey = 5;
	public int goldKeyAmount = 86400;
	public int goldKeyCost = 1000;
	public int fullChargeKeyCost = 200;
	public int aChargeKeyCost = 50;
	public string version = "1.0.1";

	/// <summary>
	/// currentPlayedGameCount wraps back to 1 once it passes interstitialViewCount. Reaching
	/// coinBonusPlayCount plays opens the coin bonus window.
	/// </summary>
	public int interstitialViewCount = 5;
	public int coinBonusPlayCount = 3;
	/// <summary>
	/// Used only by ShowInterstitial, so an ad is requested on every third call rather than every
	/// call.
	/// </summary>
	private const int interstitialShowCount = 3;

	private LoadingProgress _loadingProgress;
	/// <summary>
	/// Besides storing the stage, the setter pushes progress to the title screen and, once
	/// COMPLETED is reached while the main scene is active, starts MainManager. Assigning COMPLETED
	/// outside the main scene only updates the bar.
	/// </summary>
	public LoadingProgress loadingProgress{
		set {
			_loadingProgress = value;
			// The bar gets the enum's numeric value divided by COMPLETED's.
			if(title != null) title.SetLoading((float)_loadingProgress / (float)LoadingProgress.COMPLETED);
			if(this._loadingProgress == LoadingProgress.COMPLETED && currentLevel == CustomLevel.MAIN && MainManager.Instance != null){
				MainManager.Instance.init();
			}
		}
		get {
			return _loadingProgress;
		}
	}

	public PublishStore store;
	private static GameManager instance;

	private int _currentPlayedGameCount = 0;
	/// <summary>
	/// Reads false while no player record is loaded, and a value assigned at that point is dropped
	/// rather than kept for later.
	/// </summary>
	public bool isAdFree{
		get {
			if(_playerData == null) return false;
			return _playerData.isAdFree;
		}
		set {
			if(_playerData != null) _playerData.isAdFree = value;
		}
	}

	/// <summary>
	/// The bonus window is a finish time in PlayerPrefs compared with the server-based clock, so it
	/// is off when the key is missing or the time has passed.
	/// </summary>
	public bool isCoinBonus{
		get {
			if(PlayerPrefs.HasKey("ShopBonusFinishTime") && PlayerPrefs.GetInt("ShopBonusFinishTime") > GetCurrentTime()){
				return true;
			}else{
				return false;
			}
		}
	}

	/// <summary>
	/// The bonus check runs on the incoming value before any wrap. Example with defaults: setting 3
	/// opens a bonus window of coinBonusTime seconds if none is active. Setting 6 also qualifies,
	/// and because 6 &gt; 5 the stored count then becomes 1.
	/// </summary>
	public int currentPlayedGameCount{
		set{
			this._currentPlayedGameCount = value;
			if(!isCoinBonus && coinBonusPlayCount <= this._currentPlayedGameCount){
				PlayerPrefs.SetInt("ShopBonusFinishTime",(int)GetCurrentTime() + coinBonusTime);
			}
			if(_currentPlayedGameCount > interstitialViewCount){
				this._currentPlayedGameCount = 1;
			}
		}
		get{
			return this._currentPlayedGameCount;
		}
	}

	public bool isReadyInterstial = false;

	/// <summary>
	/// Lazily finds the scene's GameManager or instantiates the Resources prefab. It marks the
	/// result DontDestroyOnLoad so the same instance and its state survive scene loads.
	/// </summary>
	public static GameManager Instance{
		get{
			if(instance == null){
				instance = FindObjectOfType<GameManager>();
				if(instance == null){
					GameObject go = Instantiate(Resources.Load("Prefabs/GameManager")) as GameObject;
					go.name = "GameManager";
					instance = go.GetComponent<GameManager>();
				}
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}

	public Locale locale;

	public CustomLevel currentLevel;
	/// <summary>
	/// Set once by LoadHafBanner and reused; HalfBannerOn and HalfBannerOff do nothing while it is
	/// null.
	/// </summary>
	public GoogleMobileAdBanner banner;
	/// <summary>
	/// Running count of ShowInterstitial calls, reset to 0 each time an ad is shown.
	/// </summary>
	int currentInterstitialCount;
	/// <summary>
	/// While true, Update polls Unity Ads readiness and shows a video as soon as one is ready, then
	/// clears the flag.
	/// </summary>
	bool isWaitingAds;
	public DeviceQuality deviceQuality;
	public void BannerOn(){
	}
	public void BannerOff(){
	}
	/// <summary>
	/// Creates the medium-rectangle banner only once. It hides the banner as soon as it loads, so
	/// it stays invisible until HalfBannerOn shows and positions it.
	/// </summary>
	public void LoadHafBanner(){
		if(banner != null) return;
		banner = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.MiddleCenter,GADBannerSize.MEDIUM_RECTANGLE);
		banner.OnLoadedAction = delegate(GoogleMobileAdBanner obj) {
			banner.Hide();
		};
	}
	public void HalfBannerOn(){
		if(isAdFree) return;
		if(isTestMode || banner == null) return;

		// The layout targets a 1280x720 design for screens at least that wide in aspect, and a
		// 1024x768 design otherwise. Example: 1920x1080 has ratio 1.78, zoom 1.5 on both axes,
		// giving position (67,150). A 1024x768 screen takes the else branch with zoom 1, giving
		// (190,250).
		float ratio = 1280f / 720f;
		float screenRatio = (float)Screen.width / Screen.height;
		if(screenRatio >= ratio){
			float defaultWidth = 1280f;
			float defaultHeight = 720f;
			float x = 45f;
			float y = 100f;
			float zoomY = Screen.height / defaultHeight;
			float zoomX = Screen.width / defaultWidth;

			banner.Show();
			banner.SetBannerPosition(Mathf.FloorToInt(x * zoomX),Mathf.FloorToInt(y * zoomY));
		}else{
			float defaultWidth = 1024f;
			float defaultHeight = 768f;
			float x = 190f;
			float y = 250f;

			float zoomY = Screen.height / defaultHeight;
			float zoomX = Screen.width / defaultWidth;
			banner.Show();
			banner.SetBannerPosition(Mathf.FloorToInt(x * zoomX),Mathf.FloorToInt(y * zoomY));
		}
	}
	public void HalfBannerOff(){
		if(banner == null) return;
		banner.Hide();
	}
	/// <summary>
	/// Ad-free players never advance the counter. Otherwise calls one and two return early and the
	/// third shows the AdMob interstitial and resets the count.
	/// </summary>
	public void ShowInterstitial(){
		if(isAdFree) return;
		currentInterstitialCount++;
		if(currentInterstitialCount < interstitialShowCount) return;
		currentInterstitialCount = 0;
		AndroidAdMobController.instance.ShowInterstitialAd();
	}

	public bool isTestMode;
	public GameModelData modelDatas;
	public string modelString;
	public float tiltingSpeed;
	public float tiltingMin;
	public float[] lightRangeLevel;
	public float[] lightAngleLevel;
	public float[] lightIntensityLevel;
	public TitleManager title;

	/// <summary>
	/// Going to the background saves user data, pauses an active drive and schedules reminder
	/// notifications. Coming back cancels those notifications, re-fetches server time so the local
	/// clock resynchronises, and checks for promotion rewards.
	/// </summary>
	void OnApplicationPause(bool pause) {
		if (pause) {
			Protocol.Instance.SaveUserData();
			if(currentLevel == CustomLevel.DRIVE && !DriveManager.Instance.isPause){
				DriveManager.Instance.Pause();
			}
			// A missing SettingNotification key counts as enabled, so only an explicit 0 skips
			// scheduling.
			if(PlayerPrefs.HasKey("SettingNotification") && PlayerPrefs.GetInt("SettingNotification") == 0){
				// notification off
			}else{
				ScheduleLocalNotification();
			}
			// Application is going into background (ie. user hit the home button)
		} 
		else {
			GPGSManager.Instance.CancelAllLocalNotification();
			GetServerTime();
			PromotionProtocol.Instance.CheckReward();
			// Application resumes from background (ie. user switches back to app)
		}
	}

	/// <summary>
	/// Builds a pool of twelve localised message bodies and schedules four notifications with the
	/// shared title at the four fixed delays. Each picks its body independently, so two
	/// notifications can repeat the same text.
	/// </summary>
	private void ScheduleLocalNotification(){
		List<string> pushNotifications = new List<string>();
		pushNotifications.Add(GetTextKey("push_day1_1"));
		pushNotifications.Add(GetTextKey("push_day1_2"));
		pushNotifications.Add(GetTextKey("push_day3_1"));
		pushNotifications.Add(GetTextKey("push_day3_2"));
		pushNotifications.Add(GetTextKey("push_day5_1"));
		pushNotifications.Add(GetTextKey("push_day5_2"));
		pushNotifications.Add(GetTextKey("push_day10_1"));
		pushNotifications.Add(GetTextKey("push_day10_2"));
		pushNotifications.Add(GetTextKey("push_day15_1"));
		pushNotifications.Add(GetTextKey("push_day15_2"));
		pushNotifications.Add(GetTextKey("push_day30_1"));
		pushNotifications.Add(GetTextKey("push_day30_2"));
		GPGSManager.Instance.SetNotification(82800,GetTextKey("push_title"),pushNotifications[Random.Range(0,pushNotifications.Count)]);
		GPGSManager.Instance.SetNotification(255600,GetTextKey("push_title"),pushNotifications[Random.Range(0,pushNotifications.Count)]);
		GPGSManager.Instance.SetNotification(860400,GetTextKey("push_title"),pushNotifications[Random.Range(0,pushNotifications.Count)]);
		GPGSManager.Instance.SetNotification(2588400,GetTextKey("push_title"),pushNotifications[Random.Range(0,pushNotifications.Count)]);
	}

	void OnApplicationQuit(){
		Protocol.Instance.SaveUserData();
	}

	/// <summary>
	/// Runs before Start and Init. It prepares ads, starts the promotion session, resets the
	/// loading bar to NONE, chooses a quality tier, restores a saved locale, keeps the screen awake
	/// and logs device details.
	/// </summary>
	private void Awake(){
		if(Advertisement.isSupported){
			Advertisement.allowPrecache = true;
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		}
		PromotionProtocol.Instance.GameStart();
		loadingProgress = LoadingProgress.NONE;
		// systemMemorySize is in megabytes. Up to 600 gives Low with 1 pixel light, 601 to 1100
		// gives Middle with 5, and anything above gives High with 10.
		if(SystemInfo.systemMemorySize <= 600){
			deviceQuality = DeviceQuality.Low;
			QualitySettings.pixelLightCount = 1;
		} else if(SystemInfo.systemMemorySize > 600 && SystemInfo.systemMemorySize <= 1100){
			deviceQuality = DeviceQuality.Middle;
			QualitySettings.pixelLightCount = 5;
		}else{
			deviceQuality = DeviceQuality.High;
			QualitySettings.pixelLightCount = 10;
		}
		
		if(PlayerPrefs.HasKey("SettingLocale")){
			locale = (Locale)PlayerPrefs.GetInt("SettingLocale");
		}
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		DebugLog("SystemInfo.deviceModel = " + SystemInfo.deviceModel);
		DebugLog("SystemInfo.deviceName = " + SystemInfo.deviceName);
		DebugLog("SystemInfo.deviceType = " + SystemInfo.deviceType);
		DebugLog("SystemInfo.graphicsMemorySize = " + SystemInfo.graphicsMemorySize);
		DebugLog("SystemInfo.systemMemorySize = " + SystemInfo.systemMemorySize);
		// The default resolution is fixed at 800x480 here, regardless of the device screen.
		defaultResolution.width = 800;
		defaultResolution.height = 480;
	}
	
	/// <summary>
	/// Load order matters in one place: LoadModel stores modelString first, so LoadShopCarItemList
	/// reuses that string instead of reading the resource again. Player data is not touched here,
	/// because the car and city lists need it and it arrives later through SetPlayerData.
	/// </summary>
	private void Init(){
		loadingProgress = LoadingProgress.LOAD_GAMEDATA;
		DebugLog("GameManager.Init!!!   ");

		GPGSManager.Instance.Init();
		// PlayerPrefs.GetInt returns 0 for a missing key, and the sound methods treat 0 as off, so
		// both settings are seeded to 1 on first run.
		if(!PlayerPrefs.HasKey("SettingBGM")) PlayerPrefs.SetInt("SettingBGM",1);
		if(!PlayerPrefs.HasKey("SettingEffect")) PlayerPrefs.SetInt("SettingEffect",1);

		Debug.Log("1");
		LoadText();
		Debug.Log("2");
		LoadStage(1);
		Debug.Log("3");
		LoadModel();
		Debug.Log("4");
		LoadShopCarItemList ();
		Debug.Log("5");
		LoadCityRankingData();
		Debug.Log("6");
		LoadChallengeData();
		Debug.Log("7");
		loadingProgress = LoadingProgress.LOAD_PLAYERDATA;
		Debug.Log("8");
	}

	public void SetFlag(LocaleKey flagName){
		_playerData.flag = (int)flagName;
	}

	public void SetLanguage(Locale language){
		PlayerPrefs.SetInt("SettingLocale",(int)language);
		locale = language;
		textLoad ();
	}

	/// <summary>
	/// Takes the locale from PlayerPrefs; with no saved key the enum value 0 is used.
	/// </summary>
	public void LoadText(){
		locale = (Locale)PlayerPrefs.GetInt("SettingLocale");
		textLoad ();
	}

	/// <summary>
	/// Rebuilds the TEXT lookup from Data/text for the current locale. The KR, JP and ID locales
	/// take their own column, and every other locale falls back to English. When the file lists the
	/// same key twice, only the first entry is kept.
	/// </summary>
	public void textLoad() {
		TEXT.Clear();
		Text textData = JsonReader.Deserialize<Text>(Resources.Load("Data/text").ToString());
		foreach(TextContents content in textData.text){
			if(!TEXT.ContainsKey(content.key)){
				switch(locale){
					case Locale.KR:
						TEXT.Add(content.key,content.text_kr);
						break;
					case Locale.JP:
						TEXT.Add(content.key,content.text_jp);
						break;
					case Locale.ID:
						TEXT.Add (content.key, content.text_INA);
						break;
					default:
						TEXT.Add(content.key,content.text_en);
						break;
				}
			}
		}
	}

	/// <summary>
	/// Gives a sale turn only for cars with a rental record whose expiry has passed. For the first
	/// carSalePeriod after expiry it is SALE_A. After that, the elapsed time beyond that period is
	/// tested against the A cycle, then the B cycle, each window lasting carSalePeriod.
	/// </summary>
	public CarSaleType CheckSaleCar(CarData data){
		if(_playerData.hasCarFinish.ContainsKey(data.carId.ToString())){
			long current = GetCurrentTime();
			long lastTime = (long)_playerData.hasCarFinish[data.carId.ToString()];
			// 돈주고 구입한 적이 있음
			if(lastTime < current){
				if(current - lastTime < carSalePeriod){
					// A turn
					return CarSaleType.SALE_A;
				}
				else if((current - lastTime - carSalePeriod) % carSaleTermA < carSalePeriod){
					// A turn
					return CarSaleType.SALE_A;
				}
				else if((current - lastTime - carSalePeriod) % carSaleTermB < carSalePeriod){
					// B turn
					return CarSaleType.SALE_B;
				}
			}
		}
		return CarSaleType.NONE;
	}

	/// <summary>
	/// True for a permanent purchase in hasCar or for a rental in hasCarFinish whose expiry is
	/// still in the future.
	/// </summary>
	public bool HasCar(CarData data){
		if(_playerData.hasCar.Contains(data.carId)) return true;
		if(_playerData.hasCarFinish.ContainsKey(data.carId.ToString()) && _playerData.hasCarFinish[data.carId.ToString()] > GetCurrentTime()) return true;
		return false;
	}
	
	public Dictionary<int,CityRankingData> cityRankingDatas = new Dictionary<int, CityRankingData>();

	public Dictionary<int,ChallengeData> challengeDatas = new Dictionary<int, ChallengeData>();

	// Get Data
	public void LoadCityRankingData(){
		// Rebuilds the ranking table keyed by ranking id. Dictionary.Add throws if the data
		// repeats an id.
		CityRankingList data = JsonReader.Deserialize<CityRankingList>(Resources.Load("Data/city_ranking_data").ToString());
		cityRankingDatas.Clear();
		for(int i=0;i<data.cityRankingList.Count;i++){
			cityRankingDatas.Add(data.cityRankingList[i].id,data.cityRankingList[i]);
		}
	}

	public void LoadChallengeData(){
		ChallengeList data = JsonReader.Deserialize<ChallengeList>(Resources.Load("Data/challenge_data").ToString());
		challengeDatas.Clear();
		for(int i=0;i<data.challengeList.Count;i++){
			challengeDatas.Add(data.challengeList[i].id,data.challengeList[i]);
		}
	}

	/// <summary>
	/// Applied to every loaded challenge. Zombie and obstacle achievements are incremented by this
	/// run's counts, while combo achievements unlock only when their threshold amount is at most
	/// the run's best combo.
	/// </summary>
	public void ChallengeUpdateGameResult(int zombieCount, int obstacleCount, int maxCombo){
		DebugLog("ChallengeUpdateGameResult   " + zombieCount + "//" + obstacleCount + "//" + maxCombo);
		foreach(KeyValuePair<int, ChallengeData> pair in challengeDatas){

			switch((ChallengeType)pair.Value.type){
			case ChallengeType.ZOMBIE:
				GPGSManager.Instance.IncrementAchievement(pair.Value.challengeId,zombieCount);
				break;
			case ChallengeType.OBSTACLE:
				GPGSManager.Instance.IncrementAchievement(pair.Value.challengeId,obstacleCount);
				break;
			case ChallengeType.COMBO:
				if(pair.Value.amount <= maxCombo){
					GPGSManager.Instance.ReportAchievement(pair.Value.challengeId);
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Unlocks every challenge of the given type unconditionally, for events that carry no amount,
	/// such as maxing an upgrade or buying coins.
	/// </summary>
	public void ChallengeUpdate(ChallengeType type){
		DebugLog("ChallengeUpdate type = " + type);
		foreach(KeyValuePair<int, ChallengeData> pair in challengeDatas){
			if(pair.Value.type == (int)type){
				GPGSManager.Instance.ReportAchievement(pair.Value.challengeId);
			}
		}
	}

	/// <summary>
	/// Unlocks only challenges of the type whose threshold is reached. Example: after ChargeCoin
	/// brings the total to 1200, a HAS_COIN challenge with amount 1000 unlocks and one with 5000
	/// does not.
	/// </summary>
	public void ChallengeUpdate(ChallengeType type, int amount){

		DebugLog("ChallengeUpdate type = " + type + "//amount = " + amount);
		foreach(KeyValuePair<int, ChallengeData> pair in challengeDatas){
			if(pair.Value.type == (int)type && pair.Value.amount <= amount){
				GPGSManager.Instance.ReportAchievement(pair.Value.challengeId);
			}
		}
	}

	/// <summary>
	/// Uses the first DISTANCE ranking entry matching the city and the current mode. It returns 0
	/// when there is no such entry or the player has no record stored under that ranking id.
	/// </summary>
	public int GetPlayerBestDistance(int city){
		foreach(KeyValuePair<int, CityRankingData> pair in cityRankingDatas){
			if(pair.Value.cityId == city && pair.Value.type == (int)RankingType.DISTANCE && pair.Value.mode == (int)currentMode){
				return _playerData.record.ContainsKey(pair.Key.ToString())? _playerData.record[pair.Key.ToString()] : 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// levelDatas holds one list of level layouts per stage. levelRoadCount holds the running total
	/// of each stage's way_count, and GetLevelData uses it to pick a stage from the road count.
	/// </summary>
	List<List<LevelData>> levelDatas = new List<List<LevelData>>();
	public List<int> levelRoadCount = new List<int>();
	/// <summary>
	/// Stage metadata is added to stageData only for unseen indices. Level files are read until the
	/// first missing one, with at most 100 per stage.
	/// </summary>
	public void LoadStage(int city){
		StageData data = JsonReader.Deserialize<StageData>(Resources.Load("Data/stage").ToString());
		levelDatas.Clear();

		for(int j=0;j<data.stage.Count;j++){
			if(!stageData.ContainsKey(data.stage[j].index)) stageData.Add(data.stage[j].index,data.stage[j]);
			List<LevelData> levels = new List<LevelData>();
			for(int i=0;i<100;i++){
				// The name joins three two-digit fields for city, stage and level. For example,
				// city 1, stage 2, level 3 loads Data/level/map010203.
				Object obj = Resources.Load("Data/level/map" + string.Format("{0:00}",city) + string.Format("{0:00}",j+1) + string.Format("{0:00}",i+1));
				if(obj == null){
					break;
				}
				levels.Add(JsonReader.Deserialize<LevelData>(obj.ToString()));
			}
			// With way_counts 10, 20 and 30 this builds 10, 30 and 60, so each entry is the last
			// road count that belongs to that stage.
			if(j > 0){
				levelRoadCount.Add(levelRoadCount[j-1]+ data.stage[j].way_count);
			}else{
				levelRoadCount.Add(data.stage[j].way_count);
			}	
			levelDatas.Add(levels);
		}

		DebugLog("Total levelDatas.Count = " + levelDatas.Count);
	}

	/// <summary>
	/// Picks a random layout from the first stage whose running total reaches roadCount; past the
	/// final total it keeps drawing from the last stage. Example with totals 10, 30 and 60:
	/// roadCount 25 uses stage index 1, and 75 uses index 2. It also sets levelSizeRate, for
	/// example 8 / 16 = 0.5 for a layout 16 wide.
	/// </summary>
	public LevelData GetLevelData(int roadCount){
		int lastData = levelDatas.Count - 1;
		if(roadCount >= levelRoadCount[lastData]){
			int index = Random.Range(0,levelDatas[lastData].Count);
			LevelData data = levelDatas[lastData][index];
			levelSizeRate = roadWidth / data.width;
			return data;
		}

		for(int i=0;i<levelRoadCount.Count;i++){
			if(roadCount <= levelRoadCount[i]){
				int index = Random.Range(0,levelDatas[i].Count);
				LevelData data = levelDatas[i][index];
				levelSizeRate = roadWidth / data.width;
				return data;
			}
		}
		DebugLog("GetLevelData return null");
		return null;
	}


	/// <summary>
	/// Loads the model data synchronously through the same callback shape used for a result and
	/// payload, ignoring the result flag.
	/// </summary>
	void LoadModel(){
		modelCallback(true,Resources.Load("Data/model_datas").ToString());
	}

	void modelCallback(bool result,object data){
		modelString = data.ToString();
		modelDatas = JsonReader.Deserialize<GameModelData>(data.ToString());
	}

	/// <summary>
	/// Persisted in PlayerPrefs under SettingControl, so a missing key reads as the enum value 0.
	/// Setting it during a drive also switches the car's tilt mode and the on-screen controls at
	/// once.
	/// </summary>
	public ControlType controlType{

		set {
			DebugLog("GameManager.controlType  Set | " + value);
			if(currentLevel == CustomLevel.DRIVE){
				DriveManager.Instance.CarObj.isTilting = value == ControlType.TILTING;
				DriveManager.Instance.controllUI.SetControl(value);
			}
			PlayerPrefs.SetInt("SettingControl",(int)value);
		}
		get {
			return (ControlType)PlayerPrefs.GetInt("SettingControl");
		}
	}

	/// <summary>
	/// Maps the stored step linearly onto sensiMin..sensiMax. With the defaults, the fallback step
	/// 5 gives 2 + 4 * 0.5 = 4, and step 10 gives 6.
	/// </summary>
	public float GetTiltingSensi(){
		int tiltingSensi = 5;
		if(PlayerPrefs.HasKey("SettingTiltingsSensitive")){
			tiltingSensi = PlayerPrefs.GetInt("SettingTiltingsSensitive");
		}

		return sensiMin + (sensiMax - sensiMin) * ((float)tiltingSensi / sensiStepMax);
	}

	public int GetTiltingSensitive(){
		int tiltingSensi = 5;
		if(PlayerPrefs.HasKey("SettingTiltingsSensitive")){
			tiltingSensi = PlayerPrefs.GetInt("SettingTiltingsSensitive");
		}
		
		return tiltingSensi;
	}

	public void SetTiltingSensitive(int sensi){
		PlayerPrefs.SetInt("SettingTiltingsSensitive",sensi);
	}

	void Start () {
		Init();
	}
	public Texture2D playerPic;
	UserData _playerData;
	public string playerName;

	public void CheckPlayerRecordRanking(){
	}

	/// <summary>
	/// Wipes every PlayerPrefs key and starts a blank UserData. Because MainManager.init is called
	/// right away, this expects the main scene to be loaded.
	/// </summary>
	public void TestResetPlayer(){
		PlayerPrefs.DeleteAll();
		_playerData = new UserData();
		UpdatePlayerData();
		MainManager.Instance.init();
	}

	/// <summary>
	/// Copies the Google Play display name when a signed-in player is available, then rebuilds the
	/// car and city lists from the model data and the player record.
	/// </summary>
	public void UpdatePlayerData(){
		if(_playerData != null && SA_Singleton<GooglePlayManager>.instance != null && SA_Singleton<GooglePlayManager>.instance.player != null){
			_playerData.name = SA_Singleton<GooglePlayManager>.instance.player.name;
		}

		// Caps a pending regeneration time so the next key is never more than chargeTime seconds
		// away. Example: chargeTime 600 and nextKeyRegenTime now+5000 becomes now+600.
		if(_playerData.nextKeyRegenTime - GetCurrentTime() > chargeTime){
			_playerData.nextKeyRegenTime = GetCurrentTime() + chargeTime;
		}
		UpdateCarList();
		UpdateCityList();
	}

	/// <summary>
	/// Returns the ranking id matching mode, city and type, or -1 when no entry matches.
	/// </summary>
	public int GetCityRankingId(GameMode mode,int cityId,RankingType type){

		foreach(KeyValuePair<int,CityRankingData> pair in cityRankingDatas){
			if((int)mode == pair.Value.mode && cityId == pair.Value.cityId && (int)type == pair.Value.type){
				return pair.Key;
			}
		}

		return -1;
	}

	/// <summary>
	/// Same lookup as GetCityRankingId, but it returns the player's stored value. It gives 0 for an
	/// unknown ranking or an empty record.
	/// </summary>
	public int GetPlayerRecord(GameMode mode,int cityId,RankingType type){
		foreach(KeyValuePair<int,CityRankingData> pair in cityRankingDatas){
			if((int)mode == pair.Value.mode && cityId == pair.Value.cityId && (int)type == pair.Value.type){
				return _playerData.record.ContainsKey(pair.Key.ToString())? _playerData.record[pair.Key.ToString()] : 0;
			}
		}
		return 0;
	}

	/// <summary>
	/// Sums the player's DAILY-mode records of one type over every entry whose city id is above 0.
	/// </summary>
	int GetTotalRecord(RankingType type){
		int count = 0;
		foreach(KeyValuePair<int,CityRankingData> pair in cityRankingDatas){
			if(pair.Value.mode == (int)GameMode.DAILY && type == (RankingType)pair.Value.type && pair.Value.cityId > 0){
				if(_playerData.record.ContainsKey(pair.Key.ToString())){
					count += _playerData.record[pair.Key.ToString()];
				}
			}
		}
		return count;
	}

	// 하기전에 랭킹 데이터를 먼저 갱신 해야함, 없으면 최초
	public bool UpdatePlayerRecord(RankingType type, int record){
		// Stores the record when it beats the stored value, or when none exists yet. A tie or a
		// lower value leaves it unchanged. Only an improved DAILY-mode result is submitted to the
		// ranking's leaderboard.
		bool isUpdated = false;
		int rankingId = GetCityRankingId(currentMode,currentCity,type);
		if(_playerData.record.ContainsKey(rankingId.ToString())){
			if(record > _playerData.record[rankingId.ToString()]){
				isUpdated = true;
				_playerData.record[rankingId.ToString()] = record;
			}
		}else{
			isUpdated = true;
			_playerData.record.Add(rankingId.ToString(), record);
		}
		if(currentMode == GameMode.DAILY && isUpdated){
			GPGSManager.Instance.SubmitScore(cityRankingDatas[rankingId].leaderboardId,record);
		}

		Debug.Log("UpdatePlayerRecord  " + currentMode + "//" + currentCity + "//" + rankingId + "//" + record + "//" + isUpdated );
		return isUpdated;
	}

	/// <summary>
	/// Insert-or-overwrite helpers for the string-keyed dictionaries in the save data.
	/// </summary>
	void SetDictionary(Dictionary<string,int> dic, string key, int val){
		if(dic.ContainsKey(key)){
			dic[key] = val;
		}else{
			dic.Add(key,val);
		}
	}
	void SetDictionary(Dictionary<string,float> dic, string key, float val){
		if(dic.ContainsKey(key)){
			dic[key] = val;
		}else{
			dic.Add(key,val);
		}
	}

	/// <summary>
	/// The car argument is not read; this only rebuilds the car and city lists.
	/// </summary>
	public void ResetCar(CarData carData){
		UpdateCarList ();
		UpdateCityList ();
	}

	/// <summary>
	/// Each upgrade type follows the same steps. It charges the cost for the car's current level in
	/// that stat, raises the level by one, unlocks UPGRADE_CAR on reaching carUpgradeMaxLevel, and
	/// rebuilds the car list so the new level's stats apply. The carLevel entry must exist, and
	/// UpdateCarList creates it for owned cars that have upgrade costs.
	/// </summary>
	public void UpgradeCar(CarData carData,UpgradeCarType type){
		bool isUpdate = false;
		switch(type){
		case UpgradeCarType.ACCEL:
			if(UseCoin(GetUpgradeCost(type,carData.upgradeCost,playerData.carLevel[carData.carId.ToString()][UpgradeCarType.ACCEL.ToString()]))){
				playerData.carLevel[carData.carId.ToString()][UpgradeCarType.ACCEL.ToString()]++;
				if(playerData.carLevel[carData.carId.ToString()][UpgradeCarType.ACCEL.ToString()] >= carUpgradeMaxLevel){
					ChallengeUpdate(ChallengeType.UPGRADE_CAR);
				}
				UpdateCarList ();
				isUpdate = true;
			}
			break;
		case UpgradeCarType.HP:
			if(UseCoin(GetUpgradeCost(type,carData.upgradeCost,playerData.carLevel[carData.carId.ToString()][UpgradeCarType.HP.ToString()]))){
				playerData.carLevel[carData.carId.ToString()][UpgradeCarType.HP.ToString()]++;
				if(playerData.carLevel[carData.carId.ToString()][UpgradeCarType.HP.ToString()] >= carUpgradeMaxLevel){
					ChallengeUpdate(ChallengeType.UPGRADE_CAR);
				}
				UpdateCarList ();
				isUpdate = true;
			}
			break;
		case UpgradeCarType.BOOSTER:
			if(UseCoin(GetUpgradeCost(type,carData.upgradeCost,playerData.carLevel[carData.carId.ToString()][UpgradeCarType.BOOSTER.ToString()]))){
				playerData.carLevel[carData.carId.ToString()][UpgradeCarType.BOOSTER.ToString()]++;
				if(playerData.carLevel[carData.carId.ToString()][UpgradeCarType.BOOSTER.ToString()] >= carUpgradeMaxLevel){
					ChallengeUpdate(ChallengeType.UPGRADE_CAR);
				}
				UpdateCarList ();
				isUpdate = true;
			}
			break;
		case UpgradeCarType.SPEED:
			if(UseCoin(GetUpgradeCost(type,carData.upgradeCost,playerData.carLevel[carData.carId.ToString()][UpgradeCarType.SPEED.ToString()]))){
				playerData.carLevel[carData.carId.ToString()][UpgradeCarType.SPEED.ToString()]++;
				if(playerData.carLevel[carData.carId.ToString()][UpgradeCarType.SPEED.ToString()] >= carUpgradeMaxLevel){
					ChallengeUpdate(ChallengeType.UPGRADE_CAR);
				}
				UpdateCarList ();
				isUpdate = true;
			}
			break;
		case UpgradeCarType.STEERING:
			if(UseCoin(GetUpgradeCost(type,carData.upgradeCost,playerData.carLevel[carData.carId.ToString()][UpgradeCarType.STEERING.ToString()]))){
				playerData.carLevel[carData.carId.ToString()][UpgradeCarType.STEERING.ToString()]++;
				if(playerData.carLevel[carData.carId.ToString()][UpgradeCarType.STEERING.ToString()] >= carUpgradeMaxLevel){
					ChallengeUpdate(ChallengeType.UPGRADE_CAR);
				}
				UpdateCarList ();
				isUpdate = true;
			}
			break;
		}
		// The main screen is refreshed only after a successful purchase; a failed UseCoin already
		// showed its own message.
		if(isUpdate && currentLevel == CustomLevel.MAIN && MainManager.Instance != null){
			MainManager.Instance.UpdateCar();
			MainManager.Instance.UpdatePlayerInfo();
		}
	}

	public void SavePlayerData(){
		if(MainManager.Instance != null){
			MainManager.Instance.UpdatePlayerInfo();
		}

		Protocol.Instance.SaveUserData();
	}

	/// <summary>
	/// Finds the cost entry whose lvl equals the current level. Players of type 1, 2 or 3 pay
	/// sale_cost on ACCEL, SPEED or BOOSTER respectively, and everyone else pays cost. The result
	/// is 0 when no entry matches the level.
	/// </summary>
	public int GetUpgradeCost(UpgradeCarType upgradeType, List<CarUpgradeData> upgradeCost,int level){

		int val = 0;
		foreach(CarUpgradeData c in upgradeCost){
			if(c.lvl == level){
				if((playerData.type == 1 && upgradeType == UpgradeCarType.ACCEL)
				      || (playerData.type == 2  && upgradeType == UpgradeCarType.SPEED)
				      || (playerData.type == 3  && upgradeType == UpgradeCarType.BOOSTER ) ){
					val = c.sale_cost;
				}else{
					val = c.cost;
				}
				break;
			}
		}

		return val;
	}
	
	public List<ShopItemData> carItemDatas = new List<ShopItemData>();
	
	public void LoadShopCarItemList(){
		if(string.IsNullOrEmpty(modelString)){
			modelString = Resources.Load("Data/model_datas").ToString();
		}
		modelDatas = JsonReader.Deserialize<GameModelData>(modelString);
		carItemDatas.Clear();
		// The list field ends up as the model's own list object, so later changes through
		// carItemDatas affect modelDatas.carItemList.
		carItemDatas = modelDatas.carItemList;
	}

	/// <summary>
	/// Reparses the model JSON so every CityData is a fresh object, then marks each city owned or
	/// not from hasCity before rebuilding cityList.
	/// </summary>
	public void UpdateCityList(){
		if(string.IsNullOrEmpty(modelString)){
			modelString = Resources.Load("Data/model_datas").ToString();
		}
		modelDatas = JsonReader.Deserialize<GameModelData>(modelString);
		cityList.Clear();
		// A player record without a city list gets one owning city id 1, which currentCity falls
		// back to when nothing is saved.
		if(_playerData.hasCity == null){
			_playerData.hasCity = new List<int>();
			_playerData.hasCity.Add(1);
		}
		for(int i=0;i<modelDatas.cityList.Count;i++){
			modelDatas.cityList[i].own = _playerData.hasCity.Contains(modelDatas.cityList[i].id);
			cityList.Add(modelDatas.cityList[i].id,modelDatas.cityList[i]);
		}
	}
	public float sensiMin = 2f;
	public float sensiMax = 6f;
	public int sensiStepMax = 10;
	public int carUpgradeMaxLevel = 10;
	public Dictionary<int,CarData> carList = new Dictionary<int, CarData>();
	public float settingMinHP;
	public float settingMaxHP = 150f;
	public float settingMinBooster;
	public float settingMaxBooster = 0.5f;
	public float settingMinAccel;
	public float settingMaxAccel = 0.002f;
	public float settingMinSpeed;
	public float settingMaxSpeed = 0.4f;
	public float settingMinSteering;
	public float settingMaxSteering = 0.002f;
	public Resolution defaultResolution;
	public float levelSizeRate;
	public float roadWidth = 8f;
	public Dictionary<int,CityData> cityList = new Dictionary<int, CityData>();
	public Dictionary<int,StageObjectData> stageData = new Dictionary<int, StageObjectData>();

	public Dictionary<int,int> worldRecord = new Dictionary<int, int>();
	
	/// <summary>
	/// Rebuilds carList from a fresh parse of modelString. Upgrade bonuses are added onto the
	/// CarData fields in place, so reusing the previous objects would stack bonuses on every call.
	/// </summary>
	public void UpdateCarList() {
		if(string.IsNullOrEmpty(modelString)){
			modelString = Resources.Load("Data/model_datas").ToString();
		}
		modelDatas = JsonReader.Deserialize<GameModelData>(modelString);
		this.carList.Clear();
		foreach(CarData c in modelDatas.carList){
			
			this.carList.Add(c.carId,c);
		}
		
		// Precomputes each car's stats at the top level. Example: hp 100, upgradeHp 5 and
		// carUpgradeMaxLevel 10 give 100 + 5 * 9 = 145.
		foreach(KeyValuePair<int, CarData> pair in this.carList){
			pair.Value.maxUpgradeHP = pair.Value.hp + pair.Value.upgradeHp * (carUpgradeMaxLevel - 1);
			pair.Value.maxUpgradeSpeed = pair.Value.accel + pair.Value.upgradeSpeed * (carUpgradeMaxLevel - 1);
			pair.Value.maxUpgradeBoostingTime = pair.Value.boostingTime + pair.Value.upgradeBoostingTime * (carUpgradeMaxLevel - 1);
			pair.Value.maxUpgradeMaxSpeed = pair.Value.maxSpeed + pair.Value.upgradeMaxSpeed * (carUpgradeMaxLevel - 1);
			pair.Value.maxUpgradeHandling = pair.Value.handling + pair.Value.upgradehandlingAngleLimit * (carUpgradeMaxLevel - 1);
		}

		// Removes duplicate ids from hasCar while keeping their first order, then replaces the
		// saved list with the cleaned one.
		List<int> ownedCarIds = new List<int>();
		for(int i=0;i<_playerData.hasCar.Count;i++){
			if(ownedCarIds.Contains(_playerData.hasCar[i])) continue;
			ownedCarIds.Add(_playerData.hasCar[i]);
		}
		_playerData.hasCar = ownedCarIds;

		foreach(int i in _playerData.hasCar){
			CarData data;
			if(this.carList.ContainsKey(i)){
				data = this.carList[i];
			}else{
				continue;
			}

			data.own = true;
			
			// 있을 경우 추가 스탯 증가
			if(data.upgradeCost != null && data.upgradeCost.Count != 0){
				// A car seen for the first time gets all five upgrade levels at 1, which adds no
				// bonus.
				if(!_playerData.carLevel.ContainsKey(i.ToString())){
					Dictionary<string,int> lvList = new Dictionary<string, int>();
					lvList.Add(UpgradeCarType.HP.ToString(),1);
					lvList.Add(UpgradeCarType.ACCEL.ToString(),1);
					lvList.Add(UpgradeCarType.BOOSTER.ToString(),1);
					lvList.Add(UpgradeCarType.SPEED.ToString(),1);
					lvList.Add(UpgradeCarType.STEERING.ToString(),1);
					_playerData.carLevel.Add(i.ToString(),lvList);
				}
				DebugLog("data.hp " + data.hp + "//" +  _playerData.carLevel[i.ToString()][UpgradeCarType.HP.ToString()] + "//" +data.upgradeHp);
				// A stat at level L adds (L - 1) increments. Example: HP level 3 with upgradeHp 5
				// adds 10 to the base hp.
				data.hp = data.hp + ((_playerData.carLevel[i.ToString()][UpgradeCarType.HP.ToString()]- 1) * data.upgradeHp);
				data.accel = data.accel + ((_playerData.carLevel[i.ToString()][UpgradeCarType.ACCEL.ToString()] - 1) * data.upgradeSpeed);
				data.boostingTime = data.boostingTime + ((_playerData.carLevel[i.ToString()][UpgradeCarType.BOOSTER.ToString()] - 1) * data.upgradeBoostingTime);
				// The SPEED level raises both the booster top speed and the normal top speed.
				data.boosterMaxSpeed = data.boosterMaxSpeed + ((_playerData.carLevel[i.ToString()][UpgradeCarType.SPEED.ToString()] - 1) * data.upgradeBoostingMaxSpeed);
				data.maxSpeed = data.maxSpeed + ((_playerData.carLevel[i.ToString()][UpgradeCarType.SPEED.ToString()]  - 1)* data.upgradeMaxSpeed);
				data.handling =  data.handling + ((_playerData.carLevel[i.ToString()][UpgradeCarType.STEERING.ToString()] - 1) * data.upgradehandlingAngleLimit);
			}
			
			// currentCar is swapped to the freshly built object so it carries the upgraded stats;
			// the setter also writes the id back to the save data.
			if(currentCar != null && currentCar.carId == data.carId){
				currentCar = data;				
			}
		}

		// Unexpired rentals of cars that are not owned permanently are marked as owned too, and
		// can become the current car.
		foreach(KeyValuePair<string,long> key in _playerData.hasCarFinish){
			if(key.Value <= GetCurrentTime() || _playerData.hasCar.Contains(int.Parse(key.Key))){
				continue;
			}

			CarData data = new CarData();
			if(this.carList.ContainsKey(int.Parse(key.Key))){
				data = this.carList[int.Parse(key.Key)];
			}else{
				continue;
			}
			data.own = true;
			if(currentCar != null && currentCar.carId == data.carId){
				currentCar = data;				
			}
		}
	}
	/// <summary>
	/// The setter accepts null and refreshes the main screen only when data arrives while the main
	/// scene is active. Any exception from that refresh is logged rather than thrown.
	/// </summary>
	public UserData playerData{
		set {
			try{
				DebugLog("Set PlayerData!!!!!   " + value);
				_playerData = value;
				if(value == null) return;
				if(currentLevel == CustomLevel.MAIN){
					MainManager.Instance.UpdatePlayerInfo();
				}
			}catch(System.Exception ex){
				DebugLog("playerData Set Exception  " + ex);
			}
		}
		// Each read also fills in a guest name when none is set and Google Play is not connected,
		// and it credits keys that have regenerated since nextKeyRegenTime.
		get {
			if(_playerData == null) return null;
			if(string.IsNullOrEmpty(_playerData.name) && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED){
				_playerData.name = GetTextKey("guest_id");
			}
			if(_playerData.key < maxKey && GetCurrentTime() - _playerData.nextKeyRegenTime > 0){
				// Example with chargeTime 600 and maxKey 5: key 1 and now = next + 700 gives value
				// 1 + 1 = 2. Since 3 < 5, next moves forward by 1200, and the key count becomes 3.
				// With key 2 and now = next + 1300, value is 3. That reaches 5, so next is left
				// alone, and ChargeKey zeroes it once the count is full.
				int value = 1 + Mathf.FloorToInt((float)((GetCurrentTime() - _playerData.nextKeyRegenTime) / chargeTime));
				if(_playerData.key + value < maxKey){
					_playerData.nextKeyRegenTime += chargeTime * value;
				}
				ChargeKey(Mathf.Min(value, maxKey - _playerData.key));
			}
			return _playerData;
		}
	}

	/// <summary>
	/// Takes the server copy of the save when present, otherwise the copy in PlayerPrefs, otherwise
	/// a new record. It then overwrites the ids with the server's and hands the session token to
	/// Protocol.
	/// </summary>
	public void SetPlayerData(ServerUserData data){

		if(data.userData != null){
			_playerData = JsonReader.Deserialize<UserData>(data.userData);
		}else if(PlayerPrefs.HasKey("PlayerData")){
			_playerData = JsonReader.Deserialize<UserData>(PlayerPrefs.GetString("PlayerData"));
			if(_playerData == null){
				_playerData = new UserData();
			}
		}
		else {
			_playerData = new UserData();
		}
		_playerData.userId = data.userId.ToString();
		_playerData.platformId = data.platformId;
		DebugLog("SetPlayerData token received");
		Protocol.Instance.playerToken = data.token;
	}

	/// <summary>
	/// Shows the small loading indicator and clears isSuccessGetServerTime before the request
	/// coroutine starts; SetCurrentTime closes the indicator.
	/// </summary>
	public void GetServerTime(){

		UIManager.Instance.OpenLoadingSmall();
		isSuccessGetServerTime = false;
		StartCoroutine(Protocol.Instance.GetServerTime());
	}

	public bool isSuccessGetServerTime;
	long _currentTime;
	/// <summary>
	/// Converts the parsed date to whole seconds by removing a fixed tick offset and dividing by
	/// 10,000,000 ticks per second. The round-trip back to a DateTime is only used for the log
	/// line.
	/// </summary>
	public void SetCurrentTime(string timeString){
		System.DateTime time = System.DateTime.Parse(timeString);
		_currentTime = (time.Ticks - 621355968000000000)/10000000;
		
		System.DateTime toConvert = System.DateTime.FromBinary( (_currentTime * 10000000) + 621355968000000000);
		Debug.Log("SetCurrentTime  !  " + timeString + "//" + _currentTime + "//" + toConvert.ToString());
		
		// Cancelling first keeps a single one-second chain running, so repeated syncs do not make
		// the clock advance several times per second.
		CancelInvoke("UpdateCurrentTime");
		Invoke("UpdateCurrentTime",1f);
		UIManager.Instance.CloseLoading();
		// 시간이 아예 잘못될수가 음슴
		// 하지만 플레이 하면서 초가 지나갈 경우를 대비해야함
	}

	public void SetCurrentTime(long time){
		_currentTime = time;
		System.DateTime toConvert = System.DateTime.FromBinary( (_currentTime * 10000000) + 621355968000000000);
		Debug.Log("SetCurrentTime  !  " + time  + "//" + _currentTime + "//" + toConvert.ToString());
		
		CancelInvoke("UpdateCurrentTime");
		Invoke("UpdateCurrentTime",1f);
		UIManager.Instance.CloseLoading();
		// 시간이 아예 잘못될수가 음슴
		// 하지만 플레이 하면서 초가 지나갈 경우를 대비해야함
	}
	
	/// <summary>
	/// Advances the clock by one second and schedules itself again, so the time keeps moving
	/// between server syncs.
	/// </summary>
	void UpdateCurrentTime(){
		_currentTime++;
		
		CancelInvoke("UpdateCurrentTime");
		Invoke("UpdateCurrentTime",1f);
	}

	/// <summary>
	/// Returns 0 until a server time has been set.
	/// </summary>
	public long GetCurrentTime(){
		return _currentTime;
	}

	/// <summary>
	/// Rebuilds a date from the seconds counter and formats it in the device culture. The daily
	/// checks later parse these stored strings back with DateTime.Parse.
	/// </summary>
	public string GetToday(){
		System.DateTime today = System.DateTime.FromBinary( (GetCurrentTime() * 10000000) + 621355968000000000);
		return today.ToShortDateString();
	}

	CarData _currentCar;
	/// <summary>
	/// The setter also records the car id in the save data, so it needs a non-null car and a loaded
	/// player record.
	/// </summary>
	public CarData currentCar{
		set {
			_currentCar = value;
			_playerData.currentCar = value.carId;
		}
		get {
			return _currentCar;
		}
	}

	/// <summary>
	/// Spends the list price, adds the car to hasCar once, selects it, and rebuilds the car list so
	/// ownership and upgrades apply.
	/// </summary>
	public void BuyCar(int carId){
		CarData data = carList[carId];
		if(UseCoin(data.price)){
			if(!playerData.hasCar.Contains(data.carId)) playerData.hasCar.Add(data.carId);
			currentCar = data;
			UpdateCarList();
			UIManager.Instance.OpenMessage(GetTextKey("buy_car_success"));
			if(currentLevel == CustomLevel.MAIN && MainManager.Instance != null){
				MainManager.Instance.UpdateCar();			
				MainManager.Instance.UpdatePlayerInfo();
			}
		}
	}

	// day 0 이면 평생, day가 있으면 그 일수만큼 구매
	public void BuyCar(int carId, int cost, int day){
		// A day value of 0 grants the car permanently. A positive value sets the rental expiry to
		// now + day * 86400, for example 3 days gives now + 259200, and replaces any earlier
		// expiry instead of adding to it.
		CarData data = carList[carId];
		if(UseCoin(cost)){
			if(day == 0){
				if(!playerData.hasCar.Contains(carId)) playerData.hasCar.Add(carId);
			}else if(day > 0){
				if(!_playerData.hasCarFinish.ContainsKey(data.carId.ToString())){
					_playerData.hasCarFinish.Add(data.carId.ToString(),GetCurrentTime() + day * 86400);	
				}else{
					_playerData.hasCarFinish[data.carId.ToString()] = GetCurrentTime() + day * 86400;
				}
			}

			currentCar = data;
			UpdateCarList();
			UIManager.Instance.OpenMessage(GetTextKey("buy_car_success"));
			if(currentLevel == CustomLevel.MAIN && MainManager.Instance != null){
				MainManager.Instance.UpdateCar();			
				MainManager.Instance.UpdatePlayerInfo();
			}
		}
	}

	/// <summary>
	/// Seconds left on an active rental, or 0 when the car has no rental or it has expired.
	/// </summary>
	public long GetCarRemainTime(CarData data){
		if(_playerData.hasCarFinish.ContainsKey(data.carId.ToString()) && _playerData.hasCarFinish[data.carId.ToString()] > GetCurrentTime()){
			return _playerData.hasCarFinish[data.carId.ToString()] - GetCurrentTime();
		}
		return 0;
	}
	
	void CallRankingData(int stage){
	}
	
	void ReceiveRanking(bool result,object data){
	}

	private int _currentCity;
	/// <summary>
	/// The getter rereads PlayerPrefs on each call. With nothing saved it picks the player's first
	/// owned city and stores it, so a player record must be loaded by then.
	/// </summary>
	public int currentCity{
		set {
			_currentCity = value;
			PlayerPrefs.SetInt("CurrentSelectCityID",_currentCity);
		}
		get {
			if(PlayerPrefs.HasKey("CurrentSelectCityID")){
				_currentCity = PlayerPrefs.GetInt("CurrentSelectCityID");
			}else{
				_currentCity = _playerData.hasCity[0];
				PlayerPrefs.SetInt("CurrentSelectCityID",_currentCity);	
			}
			return _currentCity;
		}
	}


	private GameMode _currentMode;
	public GameMode currentMode{
		set {
			_currentMode = value;
		}
		get {
			return _currentMode;
		}
	}

	public CustomLevel preLevel;
	public bool isNewRecord;

	/// <summary>
	/// Blocks daily play until a server time sync has been marked successful. It allows play when
	/// no daily play was recorded or the recorded date is earlier than today.
	/// </summary>
	public bool CheckPlayDaily(){
		if(!isSuccessGetServerTime) return false;
		Debug.Log("CheckPlayDaily   " + _playerData.dailyPlayDay + "  //  " + GetToday());
		if(string.IsNullOrEmpty(_playerData.dailyPlayDay)){
			return true;
		}
		else{
			System.DateTime time1 = System.DateTime.Parse(_playerData.dailyPlayDay);
			System.DateTime time2 = System.DateTime.Parse(GetToday());
			int result =  System.DateTime.Compare(time1,time2);
			return result < 0;
		}

	}

	/// <summary>
	/// Same date rule as CheckPlayDaily, applied to the last day the daily bonus was claimed.
	/// </summary>
	public bool CheckDailyBonus(){
		if(!isSuccessGetServerTime) return false;
		// 일단 가지고 있는 정보가 없는지를 체크
		if(string.IsNullOrEmpty(_playerData.ticketBonusDay)){
			return true;
		}else{
			System.DateTime time1 = System.DateTime.Parse(_playerData.ticketBonusDay);
			System.DateTime time2 = System.DateTime.Parse(GetToday());
			int result =  System.DateTime.Compare(time1,time2);
			return result < 0;
		}
	}

	/// <summary>
	/// Tickets from the daily bonus do not carry over: once the bonus date is earlier than today,
	/// the count resets to 0.
	/// </summary>
	public void CheckTicket(){
		// 일단 가지고 있는 정보가 없는지를 체크
		if(!string.IsNullOrEmpty(_playerData.ticketBonusDay)){
			System.DateTime time1 = System.DateTime.Parse(_playerData.ticketBonusDay);
			System.DateTime time2 = System.DateTime.Parse(GetToday());
			int result =  System.DateTime.Compare(time1,time2);
			if(result < 0){
				_playerData.ticket = 0;
			}
		}
	}

	/// <summary>
	/// The claim day is stamped before the rewards are added, so CheckDailyBonus returns false for
	/// the rest of that day.
	/// </summary>
	public void ChargeDailyBonus(BonusSpinData data){
		_playerData.ticketBonusDay = GetToday();
		ChargeTicket(data.ticket_amount);
		ChargeCoin(data.coin_amount);
	}

	/// <summary>
	/// Returns false only when the stored date equals today, so the start-item offer shows at most
	/// once per day.
	/// </summary>
	public bool CheckShowStartItem(){
		if(PlayerPrefs.HasKey("ShowStartItem")){
			System.DateTime time1 = System.DateTime.Parse(PlayerPrefs.GetString("ShowStartItem"));
			System.DateTime time2 = System.DateTime.Parse(GetToday());
			int result =  System.DateTime.Compare(time1,time2);
			if(result == 0){
				return false;
			}else{
				return true;
			}
		}else{
			return true;	
		}
	}

	/// <summary>
	/// Refuses at zero or below, so the ticket count never goes negative through this method.
	/// </summary>
	public bool UseTicket(){
		if(_playerData.ticket <= 0){
			return false;
		}
		_playerData.ticket -= 1;
		return true;
	}

	public void ChargeTicket(int num){
		_playerData.ticket += num;
	}

	/// <summary>
	/// Only DAILY mode records anything: today's date, which CheckPlayDaily reads back.
	/// </summary>
	public void PlayGameMode(GameMode mode){
		switch(mode){
		case GameMode.DAILY:
			_playerData.dailyPlayDay = GetToday();
			break;
		case GameMode.EXTREME:
			break;
		case GameMode.PANIC:
			break;
		}
	}

	/// <summary>
	/// Spends the city price, adds the city once, selects it and rebuilds the city list. It then
	/// refreshes the city page through MainManager, so it expects the main scene.
	/// </summary>
	public void BuyCity(int cityId){
		if(UseCoin(cityList[cityId].price)){
			if(!playerData.hasCity.Contains(cityId)) playerData.hasCity.Add(cityId);
			currentCity = cityId;
			UpdateCityList();
			UIManager.Instance.OpenMessage(string.Format(GetTextKey("buy_city_success"),cityList[cityId].name));
			MainManager.Instance.cityPage.SetPage();
			MainManager.Instance.UpdatePlayerInfo();
		}
	}

	/// <summary>
	/// The previous scene is remembered in preLevel before currentLevel changes, and the scene
	/// loads asynchronously behind the loading screen.
	/// </summary>
	public void LoadLevel(CustomLevel level){

		UIManager.Instance.ClosePopupAll();
		UIManager.Instance.OpenLoading();
		preLevel = currentLevel;
		currentLevel = level;
		switch(level){
		case CustomLevel.DRIVE:
			Application.LoadLevelAsync("1Drive");
			break;
		case CustomLevel.MAIN:
			Application.LoadLevelAsync("0Main");
			break;
		case CustomLevel.SPLASH:
			Application.LoadLevelAsync("Splash");
			break;
		}
	}

	/// <summary>
	/// A successful coin purchase also refills all keys. The bonus window decides whether the
	/// pack's bonus or its normal amount is both credited and shown in the message.
	/// </summary>
	public void SuccessBuyCoin(ShopCoinData data){
		
		if(data == null){
			return;
		}
		
		EnforceChargeKeyFull ();
		GameManager.Instance.ChargeCoin(Instance.isCoinBonus? data.bonus : data.coin);
		UIManager.Instance.OpenMessage(string.Format(Instance.GetTextKey("buy_coin_success"), Instance.isCoinBonus? data.bonus : data.coin));
		ChallengeUpdate(ChallengeType.BUY_COIN);
	}

	/// <summary>
	/// Saves immediately and reports HAS_COIN with the new total, so coin thresholds unlock as soon
	/// as they are reached.
	/// </summary>
	public void ChargeCoin(int coin){
		DebugLog("ChargeCoin!!   " + coin);
		_playerData.coin += coin;
		SavePlayerData();
		ChallengeUpdate (ChallengeType.HAS_COIN, (int)_playerData.coin);
	}

	/// <summary>
	/// Reads through the playerData property, so pending key regeneration is applied first. A
	/// shortfall shows the failure message and leaves coins unchanged.
	/// </summary>
	public bool UseCoin(int coin){
		
		if(playerData.coin < coin){
			UIManager.Instance.OpenMessage(GetTextKey("buy_car_fail"));
			return false;
		}
		
		playerData.coin -= coin;
		return true;
	}

	/// <summary>
	/// Each tween is completed before being killed, so the target is left at its final tween values
	/// rather than mid-animation.
	/// </summary>
	public void RemoveTweenObject(object obj){
		List<Tweener> tweenList = HOTween.GetTweenersByTarget(obj,true);
		if(tweenList != null){
			for(int i=0;i<tweenList.Count;i++){
				tweenList[i].Complete();
				tweenList[i].Kill();
			}
		}
	}

	/// <summary>
	/// An active gold key allows play without spending. With zero keys the player is shown a
	/// prompt: buying keys in the main scene, or returning to main elsewhere.
	/// </summary>
	public bool UseKey(){
		// 골드 키 보유중일경우
		if(_playerData.goldKeyFinishTime > GetCurrentTime()){
			return true;
		}

		if(_playerData.key == 0){
			if(currentLevel == CustomLevel.MAIN){
				UIManager.Instance.OpenMessage(GetTextKey("play_fail"),PopupType.MESSAGE,MainManager.Instance.OnKeyBuy);
			}else{
				UIManager.Instance.OpenMessage(GetTextKey("play_pause_restart_fail"),PopupType.MESSAGE,delegate() {
					GoMain();
				});				
			}
			return false;
		}
		_playerData.key -= 1;
		// Only the step down from a full count starts the regeneration timer. When the count was
		// already below maxKey, a timer is running and is left unchanged.
		if(_playerData.key == maxKey - 1){
			_playerData.nextKeyRegenTime = GetCurrentTime() + chargeTime;
		}

		return true;
	}

	/// <summary>
	/// Returns false when every car marked for sale is already owned permanently. Otherwise it
	/// returns true if any car not marked owned has a price within the player's coins.
	/// </summary>
	public bool CheckAvailableBuyCar(){
		bool forSaleFinish = true;
		foreach(KeyValuePair<int,CarData> pair in carList){
			if(pair.Value.sales == "Y"){
				if(_playerData.hasCar.Contains(pair.Value.carId)){
					continue;
				}else{
					forSaleFinish = false;
					break;
				}
			}
		}
		
		if(forSaleFinish) return false;
		// This pass checks every car in the list, not only those marked for sale, against the
		// current coin total.
		foreach(KeyValuePair<int,CarData> pair in carList){
			if(pair.Value.own){
				continue;
			}else if(pair.Value.price <= _playerData.coin){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// False once the player owns as many cities as the list holds; otherwise true if any unowned
	/// city is affordable.
	/// </summary>
	public bool CheckAvailableBuyCity(){
		if(_playerData.hasCity.Count >= cityList.Count){
			return false;
		}
		foreach(KeyValuePair<int,CityData> pair in cityList){
			if(pair.Value.own){
				continue;
			}else if(pair.Value.price <= _playerData.coin){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Car items are stored as expiry times keyed by type name, so an item counts as active only
	/// while its expiry is ahead of the clock.
	/// </summary>
	public bool CheckCarItemEnable(CarItemType type){
		if(_playerData.hasItem.ContainsKey(type.ToString()) && _playerData.hasItem[type.ToString()] > GetCurrentTime()){
			return true;
		}
		return false;
	}

	public long GetCarItemRemainTime(CarItemType type){
		if(_playerData.hasItem.ContainsKey(type.ToString()) && _playerData.hasItem[type.ToString()] > GetCurrentTime()){
			return _playerData.hasItem[type.ToString()] - GetCurrentTime();
		}
		return 0;
	}

	/// <summary>
	/// Charging sets the expiry to now + time and replaces any remaining time instead of adding to
	/// it.
	/// </summary>
	public void ChargeCarItem(CarItemType type,int time){
		if(!_playerData.hasItem.ContainsKey(type.ToString())){
			_playerData.hasItem.Add(type.ToString(),GetCurrentTime() + time);	
		}else{
			_playerData.hasItem[type.ToString()] = GetCurrentTime() + time;
		}
		
	}

	/// <summary>
	/// These are the prices that ChargeKey() and ChargeKeyFull() charge in coins.
	/// </summary>
	public int chargeKeyFullCost = 11;
	public int chargeKeyCost = 2;

	/// <summary>
	/// Refuses when keys are full; otherwise it buys exactly one key.
	/// </summary>
	public void ChargeKey(){
		if(_playerData.key >= maxKey){
			UIManager.Instance.OpenMessage(GetTextKey("buy_key_fail"));
			return;
		}
		if(UseCoin(chargeKeyCost)){
			ChargeKey(1);
		}
	}

	/// <summary>
	/// An argument of 0 grants a gold key lasting goldKeyAmount seconds instead of adding keys.
	/// Reaching maxKey clears the regeneration timer.
	/// </summary>
	public void ChargeKey(int num){
		if(num == 0){
			_playerData.goldKeyFinishTime = GetCurrentTime() + goldKeyAmount;
			return;
		}
		_playerData.key += num;
		if(_playerData.key >= maxKey){
			_playerData.nextKeyRegenTime = 0;
		}
	}

	/// <summary>
	/// Refills keys without charging and clears the regeneration timer.
	/// </summary>
	public void EnforceChargeKeyFull(){
		_playerData.key = maxKey;
		_playerData.nextKeyRegenTime = 0;
	}

	/// <summary>
	/// Same refill as EnforceChargeKeyFull, but it is refused when keys are already full and it
	/// costs chargeKeyFullCost coins.
	/// </summary>
	public void ChargeKeyFull(){
		if(_playerData.key >= maxKey){
			UIManager.Instance.OpenMessage(GetTextKey("buy_key_fail"));
			return;
		}
		if(Instance.UseCoin(chargeKeyFullCost)){
			_playerData.key = maxKey;
			_playerData.nextKeyRegenTime = 0;
		}
	}

	/// <summary>
	/// Closes the open popup through its Close message, logging any failure so navigation still
	/// continues, then loads the splash scene.
	/// </summary>
	public void GoTitle(){

		try{
			if(UIManager.Instance.GetCurrentPopup() != null){
				UIManager.Instance.GetCurrentPopup().SendMessage("Close");
			}
		}catch(System.Exception ex){
			DebugLog(ex);
		}
		UIManager.Instance.CloseTutoArrow();
		LoadLevel(CustomLevel.SPLASH);
	}

	public void GoMain(){
		try{
			if(UIManager.Instance.GetCurrentPopup() != null){
				UIManager.Instance.GetCurrentPopup().SendMessage("Close");
			}
		}catch(System.Exception ex){
			DebugLog(ex);
		}
		// The BGM object under the UI camera is destroyed so the next scene builds its own through
		// GetBgmAudioSource.
		if(UIManager.Instance.transform.FindChild("Camera").FindChild("BGM") != null){
			Destroy(UIManager.Instance.transform.FindChild("Camera").FindChild("BGM").gameObject);
		}

		// Already in the main scene, it only reinitialises MainManager. From any other scene it
		// removes the title screen, loads main and counts one interstitial call.
		if(currentLevel == CustomLevel.MAIN){
			MainManager.Instance.init();			
		}else{
			if(title != null){
				Destroy(title.gameObject);
				title = null;
			}
			LoadLevel(CustomLevel.MAIN);
			ShowInterstitial();
		}
	}

	/// <summary>
	/// Redraws until the number is not in the list, so [min, max) must contain at least one value
	/// outside the list; Random.Range excludes max for ints.
	/// </summary>
	public int GetUniqueNum(List<int> list, int min, int max){
		int num = Random.Range(min,max);
		if(list.Contains(num)){
			num = GetUniqueNum(list,min,max);
		}
		return num;
	}

	/// <summary>
	/// Formats as minutes:seconds:hundredths. Example: 75.25 gives 01:15:25.
	/// </summary>
	public string GetTimeString(float time){
		string str = "00:00:00";
		if(time <= 0){
			return str;			
		}

		int minutes = (int)(time / 60);
		int seconds = (int)(time % 60);
		int hundredths = (int)((time % 1) * 100);
		str = string.Format("{0:00}",minutes) + ":" + string.Format("{0:00}",seconds) + ":" + string.Format("{0:00}",hundredths);
		return str;
	}
	
	/// <summary>
	/// Formats as minutes:seconds. Example: 125 gives 02:05.
	/// </summary>
	public string GetTimeString(int time){
		string str = "00:00";
		if(time <= 0){
			return str;			
		}
		
		int minutes = time / 60;
		int seconds = time % 60;
		str = string.Format("{0:00}",minutes) + ":" + string.Format("{0:00}",seconds);
		return str;
	}
	
	/// <summary>
	/// Formats as hours:minutes and drops leftover seconds. Example: 3725 gives 01:02.
	/// </summary>
	public string GetHourString(int time){
		string str = "00:00";
		if(time <= 0){
			return str;			
		}
		
		int hours = time / 3600;
		int minutes = (time%3600) / 60;
		str = string.Format("{0:00}",hours) + ":" + string.Format("{0:00}",minutes);
		return str;
	}
	
	/// <summary>
	/// Example: 3725 seconds gives 01:02:05.
	/// </summary>
	public string GetHourSecString(int time){
		string str = "00:00:00";
		if(time <= 0){
			return str;			
		}
		int hours = time / 3600;
		int minutes = (time%3600) / 60;
		int seconds = time % 60;
		str = string.Format("{0:00}",hours) + ":" + string.Format("{0:00}",minutes) + ":" + string.Format("{0:00}",seconds);
		return str;
	}

	/// <summary>
	/// Strips an optional 0x, then reads the first three hex pairs as red, green and blue in 0..1,
	/// so six hex digits must remain. A strictly largest channel names the color. Red equal to
	/// green and above blue gives yellow, and anything else gives white. Example: FF8000 gives red,
	/// FFFF00 gives yellow, and 808080 gives white.
	/// </summary>
	public string GetColorString(string hexColor){
		if(hexColor.Contains("0x")){
			hexColor = hexColor.Replace("0x",string.Empty);
		}
		float[] colors = new float[3];
		for(int i=0;i<3;i++){
			colors[i] = System.Convert.ToInt32(hexColor.Substring(i*2,2), 16) / 255f;
		}
		if(colors[0] > colors[1] && colors[0] > colors[2]){
			return GetTextKey("color_red");
		}else if(colors[2] > colors[1] && colors[2] > colors[0]){
			return GetTextKey("color_blue");
		}else if(colors[1] > colors[0] && colors[1] > colors[2]){
			return GetTextKey("color_green");
		}else if(colors[0] == colors[1] && colors[0] > colors[2]){
			return GetTextKey("color_yellow");
		}else{
			return GetTextKey("color_white");
		}
	}

	/// <summary>
	/// Same parsing as GetColorString, returning an opaque Color.
	/// </summary>
	public Color GetColor(string hexColor){
		if(hexColor.Contains("0x")){
			hexColor = hexColor.Replace("0x",string.Empty);
		}
		float[] colors = new float[3];
		for(int i=0;i<3;i++){
			colors[i] = System.Convert.ToInt32(hexColor.Substring(i*2,2), 16) / 255f;
		}
		
		
		return new Color(colors[0],colors[1],colors[2],1);
	}

	/// <summary>
	/// With a popup open, a popup that has a PopupResult opens the quit dialog and any other popup
	/// is closed. With none open, the back key pauses an active drive or opens the quit dialog.
	/// </summary>
	void OnEscapeKey(){
		GameObject popup = UIManager.Instance.GetCurrentPopup();
		if(popup != null){
			PopupResult result = popup.GetComponent<PopupResult>();
			if(result != null){
				UIManager.Instance.OpenQuit();
			}else{
				popup.SendMessage("Close");
			}
		}else{
			if(currentLevel == CustomLevel.DRIVE){
				DriveManager.Instance.Pause();
			}else{
				UIManager.Instance.OpenQuit();
			}
		}
	}

	void Update () {

		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnEscapeKey();
		}
		// The Unity Ads video is shown with the game paused, and its result is only logged.
		if(isWaitingAds && Advertisement.isReady()){
			isWaitingAds = false;
			isReadyInterstial = true;
			ShowOptions option = new ShowOptions();
			option.pause = true;
			option.resultCallback = (result) => {
				Debug.Log(result);
			};
			Advertisement.Show(null,option);
		}
	}

	public static void DebugLog(object message){
		Debug.Log(message.ToString());
	}
	

	Dictionary<string,string> TEXT = new Dictionary<string, string>();
	
	/// <summary>
	/// A missing key returns the key itself, so untranslated entries show their key rather than
	/// failing.
	/// </summary>
	public string GetTextKey(string key){
		
		return TEXT.ContainsKey(key)? TEXT[key] : key;
	}
	
	void GameQuit(){
		Application.Quit();
	}

	#region  SOUND RELATED CONTROLLER
	/// <summary>
	/// An effect setting of 0 silences effects. Without a target object, the shared Effect source
	/// under the active camera is used; with one, that object's AudioSource is reused or added.
	/// </summary>
	public void Play(AudioClip clip,GameObject go){
		if(PlayerPrefs.GetInt("SettingEffect") == 0){
			return;
		}
		
		if(clip == null){
			return;
		}
		
		AudioSource source;
		if(go != null){
			source = go.GetComponent<AudioSource>();
			if(source == null){
				source = go.AddComponent<AudioSource>();
			}
		}else{
			source = GetEffectAudioSource();
		}
		
		if(source == null){
			return;
		}
		
		source.volume = 1f;
		source.clip = clip;
		source.loop = false;
		source.Play();
	}
	
	public void Play(string path){
		Play(path,false,null,1f);
	}
	
	public void Play(string path, bool isLoop, GameObject go){
		Play(path,isLoop,go,1f);
	}
	
	/// <summary>
	/// Loads the clip from Resources/Sound by path. It applies the same source choice as the clip
	/// overload, plus the given loop flag and volume.
	/// </summary>
	public void Play(string path, bool isLoop, GameObject go, float vol){
		
		if(PlayerPrefs.GetInt("SettingEffect") == 0){
			return;
		}
		AudioClip clip = Resources.Load("Sound/" + path) as AudioClip;
		if(clip == null){
			return;
		}
		
		AudioSource source;
		if(go != null){
			source = go.GetComponent<AudioSource>();
			if(source == null){
				source = go.AddComponent<AudioSource>();
			}
		}else{
			source = GetEffectAudioSource();
		}
		
		if(source == null){
			return;
		}
		
		source.volume = vol;
		source.clip = clip;
		source.loop = isLoop;
		source.Play();
	}
	
	/// <summary>
	/// Pauses the shared effect source only when it is playing the clip at that path; sounds on
	/// other objects are left alone.
	/// </summary>
	public void StopSound(string path){
		AudioSource source = GetEffectAudioSource ();
		AudioClip clip = Resources.Load("Sound/" + path) as AudioClip;
		if(source.clip == clip) source.Pause();
	}

	public void PauseSound(GameObject go){
		PauseSound(go, true);
	}

	/// <summary>
	/// Pauses or resumes the object's own AudioSource; a missing object or source is ignored.
	/// </summary>
	public void PauseSound(GameObject go, bool isPause){
		if(go == null ) {
			return;
		}
		
		AudioSource source = go.GetComponent<AudioSource>();
		
		if(source == null) {
			return;
		}
		if(isPause){
			source.Pause();
		}else{
			source.Play();
		}
	}

	/// <summary>
	/// These expect the object to already have an AudioSource, as Play creates one when given that
	/// object.
	/// </summary>
	public void EngineVol(float vol, GameObject go){
		go.GetComponent<AudioSource>().volume = vol;
	}
	public void EnginePitch(float pitch, GameObject go){
		go.GetComponent<AudioSource>().pitch = pitch;
	}
	
	/// <summary>
	/// Applies the BGM setting as mute. When music is allowed but nothing has been loaded yet, a
	/// random track is started.
	/// </summary>
	public void SetBGMMute(){
		AudioSource source = GetBgmAudioSource();
		if(source == null){
			return;
		}
		
		source.mute = (PlayerPrefs.GetInt("SettingBGM") == 0);
		DebugLog (source.mute + "//" + source.clip);
		if(!source.mute && source.clip == null){
			PlayRandomBGM();
		}
	}

	/// <summary>
	/// In a drive the music lives under the drive camera; otherwise it lives under the UI's first
	/// child. The BGM object and its AudioSource are created when missing, so repeated calls reuse
	/// one source.
	/// </summary>
	AudioSource GetBgmAudioSource(){
		AudioSource source;
		Transform parent = null;
		if(currentLevel == CustomLevel.DRIVE && DriveManager.Instance != null){
			parent = DriveManager.Instance.mainCam.transform;
		}else{
			parent = UIManager.Instance.transform.GetChild(0);
		}
		if(parent == null){
			return null;
		}
		Transform obj = parent.FindChild("BGM");
		if(obj != null){
			source = obj.GetComponent<AudioSource>();
			if(source == null){
				source = obj.gameObject.AddComponent<AudioSource>();
			}
		}else{
			obj = new GameObject("BGM").transform;
			obj.parent = parent;
			obj.localPosition = Vector3.zero;
			source = obj.gameObject.AddComponent<AudioSource>();
		}
		return source;
	}

	/// <summary>
	/// Same lookup as GetBgmAudioSource, for the shared Effect object used by Play and StopSound.
	/// </summary>
	AudioSource GetEffectAudioSource(){
		AudioSource source;
		Transform parent = null;
		if(currentLevel == CustomLevel.DRIVE && DriveManager.Instance != null){
			parent = DriveManager.Instance.mainCam.transform;
		}else{
			parent = UIManager.Instance.transform.GetChild(0);
		}
		if(parent == null){
			return null;
		}
		Transform obj = parent.FindChild("Effect");
		if(obj != null){
			source = obj.GetComponent<AudioSource>();
			if(source == null){
				source = obj.gameObject.AddComponent<AudioSource>();
			}
		}else{
			obj = new GameObject().transform;
			obj.parent = parent;
			obj.name = "Effect";
			obj.localPosition = Vector3.zero;
			source = obj.gameObject.AddComponent<AudioSource>();
		}
		return source;
	}

	int bgmTotalNum = 6;
	public void PlayRandomBGM(){
		// The integer Random.Range excludes its upper bound, so this picks bgm01 to bgm05.
		int rand = Random.Range(1,bgmTotalNum);//0 is Title
		PlayBGM("bgm" + string.Format("{0:00}",rand));
	}
	
	/// <summary>
	/// Does nothing when music is off or the clip is missing. Otherwise it replaces the current
	/// track and loops it at half volume.
	/// </summary>
	public void PlayBGM(string path){
		DebugLog("PlayBGM = " + path);
		if(PlayerPrefs.GetInt("SettingBGM") == 0){
			return;
		}
		
		AudioClip clip = Resources.Load("Sound/bgm/" + path) as AudioClip;
		if(clip == null){
			return;
		}
		
		AudioSource source = GetBgmAudioSource();
		if(source == null){
			return;
		}

		source.clip = clip;
		source.loop = true;
		source.volume = 0.5f;
		source.Play();
	}

	public void CheckMission(){
	}

	/// <summary>
	/// Hits on objects named with zombie or obstacle feed the drive combo, and the flag tells a
	/// zombie hit from an obstacle hit.
	/// </summary>
	public void CheckHit(string name, Vector3 pos){
		if(name.Contains("zombie") || name.Contains("obstacle")){
			DriveManager.Instance.Combo(name.Contains("zombie"),pos);
		}
	}
	#endregion
}
