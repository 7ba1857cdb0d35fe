/*
 * Runs a single driving run of the game as a scene singleton: it resets run state, loads the
 * current city's road, scenery and level data, then keeps a fixed ring of road segments ahead of
 * the car and moves the rearmost one to the front as the car advances. Level data is turned into
 * LevelObjectData positions in objectList, and each new segment hands the entries inside its z
 * range to obstacleManager and zombieManager. Start (or NextRetry) calls InitDrive before
 * LoadLevelData, and LoadLevelData runs SetLevelData before InitRoad because InitRoad reads
 * objectList and currentBgIndex. Update moves the car from handle, speed and road tilt. The rest
 * handles pause and timeScale, the start countdown, camera shake, boost FOV tweens, pooled
 * windshield blood, combos, and the game over, resume and result flow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Drive manager.
/// </summary>
public class DriveManager : MonoBehaviour{
	/// <summary>
	/// Set in Awake and returned by Instance; it holds whichever DriveManager ran Awake last.
	/// </summary>
	private static DriveManager _instance;
	public Color panicZombieColor;
	public CarSpeedLineManager speedLineManager;
	public Car CarObj;
	public GameObject RoadObjParent;
	private GameObject roadObj;
	/// <summary>
	/// Number of road segments kept alive ahead of the car. Awake scales it by quality: with 5, Low
	/// gives ceil(1.5) = 2 and Middle gives ceil(2.5) = 3.
	/// </summary>
	public int sightRange = 5;
	/// <summary>
	/// Length along z of one road segment; every segment placement and object range in InitRoad and
	/// UpdateRoad is a multiple of it.
	/// </summary>
	public float roadSize = 10f;
	/// <summary>
	/// Half-width of the road: fences sit at -roadWidth and +roadWidth, and carHandlingLimit is
	/// derived from it.
	/// </summary>
	public float roadWidth = 5f;
	/// <summary>
	/// Live segments ordered from rearmost to frontmost; UpdateRoad takes index 0 and appends it at
	/// the end.
	/// </summary>
	private List<RoadObject> roadObjList = new List<RoadObject>();
	/// <summary>
	/// Per-run clone of the city road prefab that serves as the template for every segment; it is
	/// deactivated after InitRoad and destroyed in InitDrive.
	/// </summary>
	private GameObject instantiateRoadObj;
	/// <summary>
	/// Count of segments placed so far this run, so roadLength * roadSize is the z of the next
	/// segment to place.
	/// </summary>
	private int roadLength;
	/// <summary>
	/// Largest allowed |x| for the car and for the scaled handle value. With roadWidth 5 and a
	/// collider 2 wide it is 5 - 1 = 4.
	/// </summary>
	private float carHandlingLimit;
	public ObstacleManager obstacleManager;
	public ZombieManager zombieManager;
	public Camera mainCam;
	public Camera uiCam;
	public Transform insidePanel;
	public Transform insideSpin;
	[HideInInspector]
	public bool isDriving = false;
	public List<CarWindowObject> windowObjList = new List<CarWindowObject>();
	/// <summary>
	/// Overwritten in Awake with CarObj.accel * 1.5, so the inspector value does not survive.
	/// </summary>
	public float fenceSpeedReduce = 0.01f;
	public float gameResultShowTime = 2f;
	/// <summary>
	/// Fence height range, interpolated by the car's carView in LoadLevelData.
	/// </summary>
	private float fenceHeightMin = 1.6f;
	private float fenceHeightMax = 3.2f;
	public float debrisFlyRange;
	public float cleaningTime;
	public Transform bloodDebrisParent;
	public GameObject zombieBloodObject;
	public GameObject zombieBloodBottomObject;
	public GameObject bloodPack;
	public CarControllUI controllUI;
	/// <summary>
	/// Per-run counters below are all zeroed or cleared in InitDrive.
	/// </summary>
	public int getCoin = 0;
	public bool isPause = false;
	public int friendBuff = 0;
	private bool isResumeGame;
	public float currentSensi = 0f;
	public int roadCount = 0;
	public int levelCount = 0;
	public int flashCount = 0;
	public int boosterCount = 0;
	/// <summary>
	/// Key 1 holds the total of all counted zombies and the other keys count single types;
	/// AddCountObject fills it, as it does obstacleCount.
	/// </summary>
	public Dictionary<int,int> zombieCount = new Dictionary<int, int>();
	public Dictionary<int,int> obstacleCount = new Dictionary<int, int>();
	
	public Sprite fenceGray;
	public Sprite fenceRed;
	public Sprite fenceBlue;
	public Sprite fenceYellow;
	/// <summary>
	/// Window of loaded levels. SetLevelData keeps it at one entry by removing the head before
	/// adding, and CheckStage appends extra entries that widen the lookahead.
	/// </summary>
	private List<LevelData> levelDataList = new List<LevelData>();
	private float recordDistance = 0f;
	private List<LevelObjectData> objectList = new List<LevelObjectData>();
	/// <summary>
	/// Stage number starting at 1; CheckStage compares stageData at stageCount and at stageCount +
	/// 1.
	/// </summary>
	private int stageCount = 1;
	/// <summary>
	/// Divisor in SetNight: night 5 gives darkness 0, which is a fully black light colour.
	/// </summary>
	private int nightLevelMax = 5;
	/// <summary>
	/// Start z of the newest loaded level; object positions for a level are computed from it.
	/// </summary>
	private float roadDistance = 0f;
	public float wayPointDistance = 0f;
	public float myRecordDistance = 0;
	public float spinTweenTime = 1f;
	public Light dayLight1;
	public Light dayLight2;
	/// <summary>
	/// Colour of the last SetNight target, restored by ReturnBombLight after a flash.
	/// </summary>
	private Color currentLightColor;
	public Transform roadsParent;
	/// <summary>
	/// Countdown value shown by CountTweening: 3, 2, 1, 0, then -1 hides the sprite.
	/// </summary>
	private int currentCount = 3;
	public UISprite countSprite;
	public float StartFlashBoostTime = 0.5f;
	public bool isStartDrive = false;
	/// <summary>
	/// Open for StartFlashBoostTime seconds from about the moment the countdown reaches "go"; read
	/// through isAvailableFlash.
	/// </summary>
	private bool _isAvailableFlash = false;
	public List<ObjectManager> bgRightManager = new List<ObjectManager>();
	public List<ObjectManager> bgLeftManager = new List<ObjectManager>();
	/// <summary>
	/// Zero-based index into the scenery manager lists, taken from a stage's one-based bg list;
	/// preBgIndex lets UpdateRoad reroll the sky when it changes.
	/// </summary>
	private int currentBgIndex = 0;
	private int preBgIndex = 0;
	public int[] stageBgIndex;
	public Material skyMaterial;
	public Texture2D[] sky_front_1;
	public Texture2D[] sky_front_2;
	public Texture2D[] sky_front_3;
	public Texture2D[] sky_top;
	public float bloodPosY = 0.8f;
	public Vector3 boosterEffectSpriteDefaultSize = Vector3.zero;
	public GameObject fog;
	public Transform comboParent;
	public GameObject comboNumSprite;
	public float comboNumDurtaion = 1f;
	/// <summary>
	/// Pools of windshield blood objects. An object sits in the enable list while shown and moves
	/// to the matching disable list for reuse through DestroyWindowObj.
	/// </summary>
	private List<CarWindowObject> enableWindowNormalList = new List<CarWindowObject>();
	private List<CarWindowObject> disableWindowNormalList = new List<CarWindowObject>();
	private List<CarWindowObject> enableWindowPackList = new List<CarWindowObject>();
	private List<CarWindowObject> disableWindowPackList = new List<CarWindowObject>();
	private List<CarWindowObject> enableWindowBottomList = new List<CarWindowObject>();
	private List<CarWindowObject> disableWindowBottomList = new List<CarWindowObject>();
	public float defaultWiperDelay = 4f;
	public float autoWiperDelay = 1f;
	public float wiperBuffTime = 1f;
	public float defenseBuffVel = 1f;
	public float defenseBuffAcc = 1f;
	
	public float boostingEffectDuration = 1f;
	public float boostingFOV = 100f;
	public float defaultFOV = 60f;
	public float boosterEffectSize = 5f;
	public float boosterEffectBlingTime = 1f;
	/// <summary>
	/// Sideways drift per unit sine of road tilt, used in Update.
	/// </summary>
	private float gravity = 0.2f;
	
	/// <summary>
	/// Scale for moving insideSpin against the tilt: a 30 degree tilt gives sin 0.5 * -300 = -150
	/// on x.
	/// </summary>
	private float insideSpinAmount = 3.0f * 100f;
	/// <summary>
	/// Speed used to normalize the handle, so steering is weaker at low speed.
	/// </summary>
	private float carMaxSpeed = 0.2f;
	/// <summary>
	/// Every comboUnit zombie hits in a row add comboIncreasePercent: at 20 hits the bonus is 2 *
	/// 0.01 = 0.02.
	/// </summary>
	private int comboUnit = 10;
	private float comboIncreasePercent = 0.01f;
	private int currentCombo = 0;
	private int maxCombo = 0;
	private int hitZombieCount = 0;
	private int hitObstacleCount = 0;
	public GameObject damageNumSprite;
	public static DriveManager Instance{
		get{
			return _instance;
		}
	}
	
	public void Awake () {
		// A popup already open while the scene loads (for example from the previous screen) starts
		// the run paused.
		if (UIManager.Instance.GetCurrentPopup () != null) {
			Pause (true);
		}
		switch (GameManager.Instance.deviceQuality) {
		case DeviceQuality.Low:
				sightRange = Mathf.CeilToInt(sightRange * 0.3f);
				break;
		case DeviceQuality.Middle:
				sightRange = Mathf.CeilToInt(sightRange * 0.5f);
				break;
		}
		// The check on the listener gates both removals, so the BGM child is only destroyed when
		// the UI root's first child still has an AudioListener.
		if (UIManager.Instance.transform.GetChild (0).GetComponent<AudioListener> () != null) {
			Destroy (UIManager.Instance.transform.GetChild (0).GetComponent<AudioListener> ());
			if (UIManager.Instance.transform.GetChild (0).FindChild ("BGM") != null) {
				Destroy (UIManager.Instance.transform.GetChild (0).FindChild ("BGM").gameObject);
			}
		}
		
		_instance = this;
		mainCam.transparencySortMode =  TransparencySortMode.Perspective;
		// Keeps the car's collider inside the fences: half the collider width is taken off the
		// road half-width.
		carHandlingLimit = (roadWidth - CarObj.GetComponent<BoxCollider> ().size.x / 2f);
		fenceSpeedReduce = CarObj.accel * 1.5f;
		currentSensi = GameManager.Instance.GetTiltingSensi ();
		// The WIPER item halves the auto wiper interval (1 s becomes 0.5 s) and throws debris 30
		// times as far.
		if (GameManager.Instance.CheckCarItemEnable (CarItemType.WIPER)) {
			autoWiperDelay = autoWiperDelay / 2f;
			debrisFlyRange *= 30f;
		}
		
		
		
	}
	/// <summary>
	/// Toggle for the pause button. It does nothing while a popup other than PopupPause is open, so
	/// the pause key cannot cover another dialog.
	/// </summary>
	public void Pause(){
		if (UIManager.Instance.GetCurrentPopup () != null && UIManager.Instance.GetCurrentPopup ().GetComponent<PopupPause> () == null) {
			return;
		}
		isPause = !isPause;
		Pause (isPause);
		if (isPause) {
			UIManager.Instance.OpenPause ();
		}else if (UIManager.Instance.GetCurrentPopup () != null) {
			UIManager.Instance.GetCurrentPopup ().SendMessage ("Close");
		}
	}
	/// <summary>
	/// Sets the pause state directly: timeScale 0 or 1 and the car's audio volume. Unpausing also
	/// closes whatever popup is open.
	/// </summary>
	public void Pause(bool pause){
		isPause = pause;
		if (isPause) {
			if(CarObj.GetComponent<AudioSource>() != null){
				CarObj.GetComponent<AudioSource>().volume = 0f;
			}
			Time.timeScale = 0f;
		} else {
			if(CarObj.GetComponent<AudioSource>() != null){
				CarObj.GetComponent<AudioSource>().volume = 1f;
			}
			Time.timeScale = 1f;
			if (UIManager.Instance.GetCurrentPopup () != null) {
				UIManager.Instance.GetCurrentPopup ().SendMessage ("Close");
			}
			
		}
		// isDriving follows the pause only after the countdown has started driving, so unpausing
		// during the countdown cannot start the car early.
		if (isStartDrive) {
			isDriving = !isPause;
		}
		GameManager.Instance.PauseSound(CarObj.gameObject, isPause);
		if (CarObj.transform.FindChild("fire_effect") != null) {
			GameManager.Instance.PauseSound(CarObj.transform.FindChild("fire_effect").gameObject, isPause);
		}
	}
	/// <summary>
	/// Kills running shakes and snaps the camera and panel back to their defaults first, so
	/// repeated hits do not stack offsets.
	/// </summary>
	public void ShakeCam(float amount,ShakeCamType type){
		GameManager.Instance.RemoveTweenObject (mainCam.transform);
		GameManager.Instance.RemoveTweenObject (insidePanel);
		mainCam.transform.localEulerAngles = Vector3.zero;
		mainCam.transform.localPosition = CarObj.mainCamDefaultPos;
		insidePanel.localPosition = Vector3.zero;
		// HOTween.Shake takes duration, amplitude and period. The duration is min(amount, 2) and
		// the amplitude is amount * 0.1: amount 3 shakes for 2 s with amplitude 0.3 every 0.12 s.
		if (type == ShakeCamType.VERTICAL || type == ShakeCamType.BOTH) {
			Holoville.HOTween.HOTween.Shake(mainCam.transform,amount>2?2:amount,"localEulerAngles", new PlugVector3X(amount),amount*0.1f,0.12f);
		}
		if (type == ShakeCamType.HORIZON || type == ShakeCamType.BOTH) {
			Holoville.HOTween.HOTween.Shake(mainCam.transform,amount>2?2:amount,"localPosition", new PlugVector3X(amount),amount*0.1f,0.12f);
		}
		// The panel shake is relative and moves only on the axes the type asks for; only this
		// tween calls completeShaking.
		Holoville.HOTween.HOTween.Shake(insidePanel,amount>2?2:amount,new TweenParms ().Prop ("localPosition",new Vector3(type == ShakeCamType.HORIZON || type == ShakeCamType.BOTH?amount:0f, type == ShakeCamType.VERTICAL || type == ShakeCamType.BOTH?amount:0f,0f),true).OnComplete(completeShaking),amount*0.1f,0.12f);
	}
	
	public void completeShaking(){
		// If the car's view was left rotated when the shake ends, the car resets its camera.
		if (!CarObj.mainCamTransform.localEulerAngles.Equals (Vector3.zero)) {
			CarObj.ResetChangeCam();
		}
	}
	
	/// <summary>
	/// Ends driving on an empty tank. Completing the panel's tweens ends any shake before the -6
	/// degree slump is applied.
	/// </summary>
	public void GameOverHP(){
		isStartDrive = false;
		List<Tweener> tweens = HOTween.GetTweenersByTarget (insidePanel,true);
		foreach (Tweener t in tweens) {
			t.Complete ();
		}
		insidePanel.localEulerAngles = new Vector3 (0f, 0f, -6f);
		
		controllUI.charRunOutAni.StartAni();
		isDriving = false;
		// In DAILY mode the first game over offers a resume. After one resume isResumeGame is set,
		// so the next game over goes straight to the result.
		if (!isResumeGame && GameManager.Instance.currentMode == GameMode.DAILY) {
			Invoke ("ShowResumeGame", gameResultShowTime);
		} else {
			Invoke ("ShowResult", gameResultShowTime);
		}
	}
	
	private void ShowResumeGame(){
		controllUI.charRunOutAni.reset();
		UIManager.Instance.OpenResumeGame ();
	}
	
	public void CancelResumeGame(){
		ShowResult ();
	}
	/// <summary>
	/// Restarts driving after a daily resume: AddFuelPercent(0.5f), the default view and forced
	/// boosting.
	/// </summary>
	public void ResumeGame(){
		isStartDrive = true;
		isResumeGame = true;
		CarObj.AddFuelPercent (0.5f);
		isDriving = true;
		controllUI.charRunOutAni.reset();
		CarObj.ChangingView(Vector3.zero);
		CarObj.EnforceBoosting();
	}
	private void ShowResult(){
		CarObj.SetBooster (0f);
		// The distance is rounded up from the car's z: 123.2 reports 124.
		int distance = Mathf.CeilToInt (CarObj.transform.localPosition.z);
		UIManager.Instance.OpenResult (distance);
		GameManager.Instance.PauseSound (CarObj.gameObject, true);
		if (CarObj.transform.FindChild ("fire_effect") != null) {
			Destroy (CarObj.transform.FindChild ("fire_effect").gameObject);
		}
		// Sends the zombie hits, obstacle hits and best combo counted in Combo.
		GameManager.Instance.ChallengeUpdateGameResult (hitZombieCount, hitObstacleCount, maxCombo);
		
	}
	/// <summary>
	/// Creates the "effect_sound" child on first use and plays every later effect through that same
	/// child.
	/// </summary>
	public void PlayCarEffectSound(string path){
		if (CarObj.transform.FindChild ("effect_sound") == null) {
			GameObject obj = new GameObject("effect_sound");
			obj.transform.parent=CarObj.transform;
			obj.transform.localPosition = Vector3.zero;
		}
		GameManager.Instance.Play (path,false, CarObj.transform.FindChild ("effect_sound").gameObject);
	}
	/// <summary>
	/// InitDrive must run before LoadLevelData: it destroys the previous road template and clears
	/// the lists that LoadLevelData refills.
	/// </summary>
	void Start () {
		controllUI.SetControl (GameManager.Instance.controlType);
		CarObj.SetHP (1f);
		CarObj.SetBooster (0f);
		InitDrive ();
		LoadLevelData ();
		UIManager.Instance.CloseLoading ();
	}
	public void ControlSelect(){
		controllUI.SetControl (GameManager.Instance.controlType);
	}
	
	/// <summary>
	/// Restarts a run in the same scene, counting the play and showing an interstitial.
	/// </summary>
	public void NextRetry(){
		GameManager.Instance.currentPlayedGameCount++;
		InitDrive ();
		LoadLevelData ();
		GameManager.Instance.ShowInterstitial ();
	}
	/// <summary>
	/// Returns the manager, the car, the camera panel and the UI to the state of a fresh run. It
	/// expects LoadLevelData to follow and rebuild the road and level data.
	/// </summary>
	private void InitDrive(){
		hitZombieCount = 0;
		hitObstacleCount = 0;
		roadCount = 0;
		roadDistance = 0f;
		wayPointDistance = 0f;
		myRecordDistance = GameManager.Instance.GetPlayerBestDistance (GameManager.Instance.currentCity);
		objectList.Clear ();
		// What the last run left on the road goes back to the pools.
		obstacleManager.RemoveObjList (float.MaxValue);
		zombieManager.RemoveObjList (float.MaxValue);
		levelDataList.Clear ();
		levelCount = 0;
		stageCount = 1;
		isResumeGame = false;
		isStartDrive = false;
		isDriving = false;
		Destroy (instantiateRoadObj);
		instantiateRoadObj = null;
		// So are the scenery copies and their managers.
		for (int i=0; i<bgLeftManager.Count; i++) {
			// Each manager sits at bg_N/left under the instantiated bg prefab, so parent.parent is
			// that prefab's root.
			Destroy (bgLeftManager [i].transform.parent.parent.gameObject);
		}
		bgLeftManager.Clear ();
		bgRightManager.Clear ();
		currentCombo = 0;
		maxCombo = 0;
		zombieCount.Clear ();
		obstacleCount.Clear ();
		flashCount = 0;
		boosterCount = 0;
		getCoin = 0;
		defenseBuffVel = 1f;
		defenseBuffAcc = 1f;
		wiperBuffTime = 1f;
		insidePanel.localEulerAngles = Vector3.zero;
		insidePanel.localPosition = Vector3.zero;
		controllUI.charRunOutAni.reset();
		controllUI.Reset ();
		if (CarObj.GetComponent<AudioSource>() != null) {
			CarObj.GetComponent<AudioSource>().volume = 0f;
		}
		if (CarObj.transform.FindChild("effect_sound") != null) {
			GameManager.Instance.PauseSound(CarObj.transform.FindChild("effect_sound").gameObject);
		}
		if (CarObj.transform.FindChild("fire_effect") != null) {
			GameManager.Instance.PauseSound(CarObj.transform.FindChild("fire_effect").gameObject);
		}
		
		CarObj.isAutoWiper = true;
		CarObj.currentFuel = CarObj.maxFuel;
		CarObj.ResetWindowState ();
		CarObj.SetHP (1f);
		CarObj.isFlash = false;
		CarObj.isBoosting = false;
		CarObj.SetBooster (0f);
		CarObj.speed = 0f;
		CarObj.ResetHandle ();
		CarObj.SetComboState (0f);
		CarObj.ResetHandling ();
		CarObj.ChangingView (Vector3.zero);
		CarObj.ResetFriendBuff ();
		CarObj.levelUseFuel = 0f;
		// Puts the car at x 0, z 0; SetCarPos always uses height 1.
		SetCarPos (Vector2.zero);
		GameManager.Instance.RemoveTweenObject (roadsParent);
		roadsParent.localEulerAngles = Vector3.zero;
		friendBuff = 0;
		RemoveBoostingEffect ();
		// Wipes blood objects left on the windshield from the last run.
		ActualyCleaning ();
		GameManager.Instance.PlayRandomBGM ();
		
	}
	/// <summary>
	/// Maps an object name to a per-type key and then adds to key 1 as a running total. For
	/// example, "zombie_fat" adds 1 to zombieCount[7] and 1 to zombieCount[1], and both fences
	/// share key 7.
	/// </summary>
	public void AddCountObject(string objName){
		switch (objName) {
		case "zombie_hand":
			AddDicCount(zombieCount,2);
			break;
		case "zombie_muscle":
			AddDicCount(zombieCount,3);
			break;
		case "zombie_cop":
			AddDicCount(zombieCount,4);
			break;
		case "zombie_half":
			AddDicCount(zombieCount,5);
			break;
		case "zombie_runner":
			AddDicCount(zombieCount,6);
			break;
		case "zombie_fat":
			AddDicCount(zombieCount,7);
			break;
		case "zombie_marilyn":
			AddDicCount(zombieCount,8);
			break;
		case "zombie_nurse":
			AddDicCount(zombieCount,9);
			break;
		case "zombie_jackson":
			AddDicCount(zombieCount,10);
			break;
			
		case "zombie_fire_runner":
			AddDicCount(zombieCount,11);
			break;
		case "zombie_fire_cop":
			AddDicCount(zombieCount,12);
			break;
		case "zombie_fire_marilyn":
			AddDicCount(zombieCount,13);
			break;
		case "zombie_fire_jackson":
			AddDicCount(zombieCount,14);
			break;
		case "zombie_sumo":
			AddDicCount(zombieCount,15);
			break;
		case "zombie_keisha":
			AddDicCount(zombieCount,16);
			break;
			
		case "obstacle_corn":
			AddDicCount(obstacleCount,2);
			break;
		case "obstacle_barricade_lower":
			AddDicCount(obstacleCount,3);
			break;
		case "obstacle_barricade":
			AddDicCount(obstacleCount,4);
			break;
		case "obstacle_drum1":
			AddDicCount(obstacleCount,5);
			break;
		case "obstacle_drum2":
			AddDicCount(obstacleCount,6);
			break;
		case "fence_l":
		case "fence_r":
			AddDicCount(obstacleCount,7);
			break;
		case "obstacle_crash_car1":
			AddDicCount(obstacleCount,8);
			break;
		case "obstacle_crash_car2":
			AddDicCount(obstacleCount,9);
			break;
		case "obstacle_crash_car3":
			AddDicCount(obstacleCount,10);
			break;
		case "obstacle_ambulance":
			AddDicCount(obstacleCount,11);
			break;
		case "obstacle_adboard":
			AddDicCount(obstacleCount,12);
			break;
		case "obstacle_hollow":
			AddDicCount(obstacleCount,13);
			break;
		case "obstacle_spike":
			AddDicCount(obstacleCount,14);
			break;
		case "obstacle_signal1":
			AddDicCount(obstacleCount,15);
			break;
		case "obstacle_signal2":
			AddDicCount(obstacleCount,16);
			break;
		case "obstacle_signal3":
			AddDicCount(obstacleCount,17);
			break;
		case "obstacle_fire_car1":
			AddDicCount(obstacleCount,18);
			break;
		case "obstacle_fire_car2":
			AddDicCount(obstacleCount,19);
			break;
		case "obstacle_fire_car3":
			AddDicCount(obstacleCount,20);
			break;
		case "obstacle_fire_ambulance":
			AddDicCount(obstacleCount,21);
			break;
		case "obstacle_fire_adboard":
			AddDicCount(obstacleCount,22);
			break;
		case "obstacle_fire_signal1":
			AddDicCount(obstacleCount,23);
			break;
		case "obstacle_fire_signal2":
			AddDicCount(obstacleCount,24);
			break;
		case "obstacle_fire_signal3":
			AddDicCount(obstacleCount,25);
			break;
		case "obstacle_fall_drum":
			AddDicCount(obstacleCount,26);
			break;
		case "obstacle_fall_fire_drum":
			AddDicCount(obstacleCount,27);
			break;
			
		}
		// Names missing from the switch still count toward key 1 when they contain "zombie" or
		// "obstacle".
		if (objName.Contains ("zombie")) {
			AddDicCount(zombieCount,1);
		}else if(objName.Contains ("obstacle") || objName == "fence_l" || objName == "fence_r"){
			AddDicCount(obstacleCount,1);
		}
	}
	/// <summary>
	/// Increments the key, or inserts it with 1 on first use.
	/// </summary>
	private void AddDicCount(Dictionary<int,int> dic,int key){
		if (dic.ContainsKey (key)) {
			dic[key]+=1;
		}else{
			dic.Add(key,1);
		}
	}
	/// <summary>
	/// Builds the run's world for the current city and mode, then either shows the control tutorial
	/// or starts the countdown.
	/// </summary>
	public void LoadLevelData(){
		if (GameManager.Instance.playerData == null) {
			GameManager.Instance.playerData = new UserData();
			GameManager.Instance.UpdateCarList();
		}
		// The road prefab is chosen by city name; its fence_l and fence_r children must exist,
		// because their SpriteRenderers are used without checks.
		roadObj = Resources.Load ("Prefabs/LevelObj/road_obj_" + GameManager.Instance.currentCity) as GameObject;
		instantiateRoadObj = Instantiate (roadObj)as GameObject;
		instantiateRoadObj.transform.parent = roadsParent;
		Transform leftFence = instantiateRoadObj.transform.FindChild ("fence_l");
		Transform rightFence = instantiateRoadObj.transform.FindChild ("fence_r");
		SpriteRenderer leftSprite=leftFence.GetComponent<SpriteRenderer>();
		SpriteRenderer rightSprite=rightFence.GetComponent<SpriteRenderer>();
		// Fence colour follows the game mode; any other mode keeps the prefab's sprite.
		switch(GameManager.Instance.currentMode){
		case GameMode.DAILY:
			leftSprite.sprite = fenceYellow;
			rightSprite.sprite = fenceYellow;
			break;
		case GameMode.EXTREME:
			leftSprite.sprite = fenceBlue;
			rightSprite.sprite = fenceBlue;
			break;
		case GameMode.HUNT:
			leftSprite.sprite = fenceRed;
			rightSprite.sprite = fenceRed;
			break;
		case GameMode.PANIC:
			leftSprite.sprite = fenceGray;
			rightSprite.sprite = fenceGray;
			break;
		}
		
		// Scenery is skipped on Low quality. Each prefab has two copies, bg_1 and bg_2, each with
		// a left and a right ObjectManager, so currentBgIndex picks between them.
		if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
			GameObject bg_prefab = Resources.Load ("Prefabs/LevelObj/bg_" + GameManager.Instance.currentCity) as GameObject;
			GameObject instantiateBG = Instantiate (bg_prefab)as GameObject;
			instantiateBG.transform.parent = RoadObjParent.transform;
			bgLeftManager.Add (instantiateBG.transform.FindChild ("bg_1").FindChild ("left").GetComponent<ObjectManager> ());
			bgLeftManager.Add (instantiateBG.transform.FindChild ("bg_2").FindChild ("left").GetComponent<ObjectManager> ());
			bgRightManager.Add (instantiateBG.transform.FindChild ("bg_1").FindChild ("right").GetComponent<ObjectManager> ());
			bgRightManager.Add (instantiateBG.transform.FindChild ("bg_2").FindChild ("right").GetComponent<ObjectManager> ());
		}
		if (GameManager.Instance.currentCar != null) {
			CarObj.SetCarData (GameManager.Instance.currentCar);
			// Fence height grows linearly with carView over 1..10: carView 1 gives 1.6, carView 10
			// gives 3.2, and carView 5 gives 1.6 + (1.6/9) * 4, about 2.31.
			float fenceHeight = fenceHeightMin+((fenceHeightMax-fenceHeightMin)/9f)*(GameManager.Instance.currentCar.carView - 1);
			leftFence.localScale = new Vector3(15.8f,fenceHeight,1f);
			// The negative x scale mirrors the right fence sprite. Both fences are raised by a
			// quarter of their height.
			rightFence.localScale = new Vector3(-15.8f,fenceHeight,1f);
			leftFence.localPosition = new Vector3(-roadWidth,fenceHeight * 0.25f,1f);
			rightFence.localPosition = new Vector3(roadWidth,fenceHeight * 0.25f,1f);
		}
		SetLevelData ();
		// Until the "SettingControl" pref exists, the tutorial opens instead of the countdown.
		if (!PlayerPrefs.HasKey ("SettingControl")) {
			UIManager.Instance.OpenTutorialControl ();
		} else {
			StartCount ();
		}
		SetRandomSky ();
		InitRoad ();
		GameManager.Instance.PlayRandomBGM ();
	}
	#region TUTORIAL
	/// <summary>
	/// Ignored while paused, so a second collision tutorial cannot open on top of the first.
	/// </summary>
	public void SetTutorial(int index){
		if (isPause) {
			return;
		}
		Pause (true);
		UIManager.Instance.OpenTutorialCollision (index);
	}
	#endregion
	#region LEVEL DATA
	
	/// <summary>
	/// Draws an int from 1 to 99 and walks the cumulative rates; the item is the first bucket whose
	/// running sum reaches the draw. With rates [30, 70], a draw of 25 picks bucket 1 and 31 picks
	/// bucket 2. Any bucket other than 1, or no bucket at all, gives the booster.
	/// </summary>
	private string GetRandomItemObjectName(List<int> rate){
		int rand = UnityEngine.Random.Range (1, 100);
		int itemIndex = 0;
		int j = 1;
		int currentJudge = 0;
		for(; j<=rate.Count; ++j) {
			currentJudge += rate[j-1];
			if (rand <= currentJudge) {
				itemIndex = j;
				break;
			}
		}
		switch (itemIndex) {
		case 1://1은 무조건 hp
			return "item_hp";
		default:
			return "item_booster";
		}
	}
	
	/// <summary>
	/// Sets the level data.
	/// </summary>
	private void SetLevelData(){
		// The first call loads level 0 from stage 1's data at distance 0 and adds its height to
		// wayPointDistance. It leaves levelCount at 0, so the next call loads level 0's data
		// again.
		if (levelDataList.Count == 0) {
			roadDistance = 0;
			LevelData levelData = GameManager.Instance.GetLevelData(levelCount);
			levelDataList.Add (levelData);
			wayPointDistance += levelData.height * GameManager.Instance.levelSizeRate;
			objectList.AddRange (zombieManager.CalculatePos (roadDistance, levelData));
			objectList.AddRange (obstacleManager.CalculatePos (roadDistance, levelData));
			if (GameManager.Instance.stageData [1].item_pos.Contains (1)) {
				LevelObjectData itemData = new LevelObjectData();
				// Items get a random x within 4.8 of the centre and a random z within the level's
				// scaled span.
				itemData.x = UnityEngine.Random.Range(-4.8f, 4.8f);
				itemData.y = UnityEngine.Random.Range(roadDistance, roadDistance + levelData.height * GameManager.Instance.levelSizeRate);
				itemData.objName = GetRandomItemObjectName (GameManager.Instance.stageData [1].item_rate);
				objectList.Add (itemData);
			}
			// Stage bg values are one-based, hence the -1.
			currentBgIndex = GameManager.Instance.stageData [1].bg[UnityEngine.Random.Range (0, GameManager.Instance.stageData [1].bg.Count)]-1;
			CarObj.levelUseFuel = GameManager.Instance.stageData [1].add_fuel;//추가연료..
			return;
		} else {
			// Later calls slide the window: drop the oldest level, load the next, and move
			// roadDistance by the new level's scaled height before placing its objects.
			levelDataList.RemoveAt (0);
			LevelData levelData = GameManager.Instance.GetLevelData (levelCount);
			GameManager.DebugLog ("FFFFFFFFFFFFFFFFFFFFFFF   " + levelData.zombies.ZombieFat);
			levelDataList.Add (levelData);
			levelCount++;
			roadDistance += levelData.height * GameManager.Instance.levelSizeRate;
			objectList.AddRange (zombieManager.CalculatePos (roadDistance, levelData));
			objectList.AddRange (obstacleManager.CalculatePos (roadDistance, levelData));
			
			// stageIndex is the first i with levelCount below levelRoadCount[i], or 1 if there is
			// none. stageData is keyed from 1, hence stageIndex + 1.
			int stageIndex = 1;
			for (int i=0; i<GameManager.Instance.levelRoadCount.Count; i++) {
				if(levelCount <GameManager.Instance.levelRoadCount [i]){
					stageIndex = i;
					break;
				}
			}
			currentBgIndex = GameManager.Instance.stageData [stageIndex + 1].bg[UnityEngine.Random.Range (0, GameManager.Instance.stageData [stageIndex + 1].bg.Count)]-1;
			// currentLevel is the level number inside the stage: with levelRoadCount [10, 25] and
			// levelCount 12, stageIndex is 1, stageData[2] is used, and currentLevel is 12 - 10 =
			// 2.
			int currentLevel = (stageIndex > 0) ? levelCount - GameManager.Instance.levelRoadCount [stageIndex - 1] : levelCount;
			if (GameManager.Instance.stageData [stageIndex + 1].item_pos.Contains (currentLevel)) {
				LevelObjectData itemData = new LevelObjectData();
				itemData.x = UnityEngine.Random.Range(-4.8f, 4.8f);
				itemData.y = UnityEngine.Random.Range(roadDistance, roadDistance + levelData.height * GameManager.Instance.levelSizeRate);
				itemData.objName = GetRandomItemObjectName (GameManager.Instance.stageData [1].item_rate);
				objectList.Add (itemData);
			}
			// night_time and night_darkness are parallel lists: the darkness at the matching index
			// is applied.
			if (GameManager.Instance.stageData [stageIndex + 1].night_time.Contains (currentLevel)) {
				for (int i=0; i<GameManager.Instance.stageData [stageIndex + 1].night_time.Count; i++) {
					if (GameManager.Instance.stageData [stageIndex + 1].night_time [i] == currentLevel) {
						SetNight (GameManager.Instance.stageData [stageIndex + 1].night_darkness [i]);
						break;
					}
				}
			}
			// spin, spin_angle and spin_druing are parallel lists: the road turns to the angle and
			// is turned back to 0 after that many seconds.
			if (GameManager.Instance.stageData [stageIndex + 1].spin.Contains (currentLevel)) {
				for(int i=0; i<GameManager.Instance.stageData [stageIndex + 1].spin.Count; ++i){
					if( GameManager.Instance.stageData [stageIndex + 1].spin[i] == currentLevel){
						SpinRoad(GameManager.Instance.stageData [stageIndex + 1].spin_angle[i]);
						
						Invoke("ResetSpinRoad" ,GameManager.Instance.stageData [stageIndex + 1].spin_druing[i]);
						break;
					}
				}
			}
		}
	}
	private void ResetSpinRoad(){
		SpinRoad (0);
	}
	/// <summary>
	/// Darkness is 1 - night/5, so night 2 gives a light colour of 0.6 grey and night 0 or less
	/// gives white. The LIGHT item keeps it white and raises intensity to 1.5 instead of 0.3.
	/// </summary>
	private void SetNight(int night){
		float darkness = (night>0)?1f-(float)night/(float)nightLevelMax:1f;
		if (GameManager.Instance.CheckCarItemEnable (CarItemType.LIGHT)) {
			darkness = 1;
			dayLight1.intensity = 1.5f;
			dayLight2.intensity = 1.5f;
		} else {
			dayLight1.intensity = 0.3f;
			dayLight2.intensity = 0.3f;
		}
		Color lightColor = new Color(darkness,darkness,darkness);
		// Both lights fade to the colour over 2 s, and the sky is rerolled when the first light's
		// fade ends.
		HOTween.To (dayLight1, 2f, new TweenParms().Prop ("color", lightColor)
        .OnComplete(() =>          {
			SetRandomSky();
         }
        ));
		HOTween.To (dayLight2, 2f, new TweenParms().Prop ("color", lightColor));
		currentLightColor = lightColor;
	}
	/// <summary>
	/// Flashes both lights white at 1.5 intensity for 2 s before ReturnBombLight restores them.
	/// </summary>
	public void BombLight()
	{
		dayLight1.color = Color.white;
		dayLight2.color = Color.white;
		dayLight1.intensity = 1.5f;
		dayLight2.intensity = 1.5f;
		Invoke ("ReturnBombLight", 2f);
	}
	/// <summary>
	/// Restores intensity by the LIGHT item, as SetNight does, and the last night colour.
	/// </summary>
	private void ReturnBombLight()
	{
		if (GameManager.Instance.CheckCarItemEnable (CarItemType.LIGHT)) {
			dayLight1.intensity = 1.5f;
			dayLight2.intensity = 1.5f;
		} else {
			dayLight1.intensity = 0.3f;
			dayLight2.intensity = 0.3f;
		}
		dayLight1.color = currentLightColor;
		dayLight2.color = currentLightColor;
	}
	/// <summary>
	/// Checks the stage.
	/// </summary>
	public void CheckStage(){
		if (stageCount >= GameManager.Instance.stageData.Count)
			return;
		int increasedCount = GameManager.Instance.stageData [stageCount + 1].way_count - GameManager.Instance.stageData [stageCount].way_count;
		if (increasedCount > 0) {
			for(int i=0; i<increasedCount; i++){
				LevelData levelData = GameManager.Instance.GetLevelData (levelCount);
				levelDataList.Add (levelData);
				levelCount++;
				roadDistance += levelData.height * GameManager.Instance.levelSizeRate;
				objectList.AddRange (zombieManager.CalculatePos (roadDistance, levelData));
				objectList.AddRange (obstacleManager.CalculatePos (roadDistance, levelData));
			}
		}
		stageCount++;
	}
	/// <summary>
	/// Gets the object list.
	/// </summary>
	/// <returns>The object list.</returns>
	/// <param name="roadMin">Road minimum.</param>
	/// <param name="roadMax">Road max.</param>
	public List<LevelObjectData> GetObjectList(float roadMin,float roadMax){
		// The range is half-open, [roadMin, roadMax), so an object on a boundary belongs to only
		// one segment's range.
		List<LevelObjectData> retList = new List<LevelObjectData> ();
		for (int i=0; i<objectList.Count; i++) {
			if (objectList [i].y >= roadMin && objectList [i].y < roadMax) {
				retList.Add (objectList [i]);
			}
		}
		return retList;
	}
	#endregion
	/// <summary>
	/// Depth-first collection of every SpriteRenderer under tf, not counting tf itself.
	/// </summary>
	private List<SpriteRenderer> GetSprite(Transform tf){
		List<SpriteRenderer> spList = new List<SpriteRenderer> ();
		for (int i=0; i<tf.childCount; i++) {
			if(tf.GetChild(i).GetComponent<SpriteRenderer>() != null){
				spList.Add(tf.GetChild(i).GetComponent<SpriteRenderer>());
			}
			if(tf.GetChild(i).childCount > 0){
				spList.AddRange(GetSprite(tf.GetChild(i)));
			}
		}
		return spList;
	}
	/// <summary>
	/// Same walk as GetSprite, assigning mat to every SpriteRenderer under tf.
	/// </summary>
	private void SetSpriteColor(Transform tf,Material mat){
		for (int i=0; i<tf.childCount; i++) {
			if(tf.GetChild(i).GetComponent<SpriteRenderer>() != null){
				tf.GetChild(i).GetComponent<SpriteRenderer>().material = mat;
			}
			if(tf.GetChild(i).childCount > 0){
				SetSpriteColor(tf.GetChild(i),mat);
			}
		}
	}
	/// <summary>
	/// Replaces all live segments with sightRange fresh clones and fills each with scenery and
	/// level objects.
	/// </summary>
	private void InitRoad(){
		foreach (RoadObject road in roadObjList) {
			Destroy(road.gameObject);
		}
		roadObjList.Clear ();
		roadLength = 0;
		if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
			for (int i=0, j=bgRightManager.Count; i<j; i++) {
				bgRightManager [i].Init ();
				bgLeftManager [i].Init ();
			}
		}
		// Segment i is centred at i * roadSize + roadSize/2: with roadSize 10 that is 5, 15, 25.
		// Its objects come from z range [i*10 - 5, i*10 + 5).
		for (int i=0; i< sightRange; i++) {
			GameObject roadInstance = Instantiate (instantiateRoadObj) as GameObject;
			// A clone of an inactive template starts inactive, so it is switched on here.
			if(!roadInstance.activeSelf){
				roadInstance.SetActive(true);
			}
			RoadObject roadObjScript = roadInstance.GetComponent<RoadObject> ();
			roadObjScript.SetRoad(currentBgIndex+1);
			roadObjScript.SetLight();
			roadObjList.Add (roadObjScript);
			roadInstance.transform.parent = roadsParent.transform;
			roadInstance.transform.localPosition = new Vector3 (0f, 0f, roadLength * roadSize + roadSize / 2f);
			
			if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
				bgRightManager [currentBgIndex].CreateRamdomObject (roadLength * roadSize - (roadSize / 2f), roadLength * roadSize + (roadSize / 2f));
			}
			if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
				bgLeftManager [currentBgIndex].CreateRamdomObject (roadLength * roadSize - (roadSize / 2f), roadLength * roadSize + (roadSize / 2f));
			}
			List<LevelObjectData> objData = GetObjectList (roadLength * roadSize - (roadSize / 2f), roadLength * roadSize + (roadSize / 2f));
			obstacleManager.UpdateRoad (CarObj.transform.localPosition.z, objData);
			zombieManager.UpdateRoad (CarObj.transform.localPosition.z, objData);
			roadLength++;
		}
		// The template is hidden once cloning is done, so only the clones show.
		instantiateRoadObj.SetActive (false);
		// Starting light comes from stage 1's first night_darkness entry.
		SetNight (GameManager.Instance.stageData [1].night_darkness [0]);
	}
	/// <summary>
	/// Kills any running spin first, so the newest angle wins; rot 0 turns the road back level.
	/// </summary>
	public void SpinRoad(float rot){
		GameManager.Instance.RemoveTweenObject (roadsParent);
		HOTween.To (roadsParent, spinTweenTime, new TweenParms().Prop ("localRotation", new Vector3 (0f, 0f, rot)));
	}
	/// <summary>
	/// Starts the count.
	/// </summary>
	public void StartCount(){
		// Resets the countdown to 3, shows the sprite and puts the booster button in SHORT state.
		// The first tick comes after 0.6 s.
		currentCount = 3;
		countSprite.gameObject.SetActive(true);
		controllUI.boosterBtnSet(BoosterState.SHORT);
		Invoke ("CountTweening", 0.6f);
	}
	/// <summary>
	/// Switches the up button's alpha between 1 and 0.5 every 0.3 s and queues itself again while
	/// the button is active.
	/// </summary>
	private void BlingBtnUp(){
		HOTween.To (controllUI.btnUpSprite, 0.3f, new TweenParms().Prop ("color", controllUI.btnUpSprite.color == Color.white?new Color(1f,1f,1f,0.5f):Color.white)
		           .OnComplete(() =>          {
			if(controllUI.btnUpSprite.gameObject.activeSelf){
				BlingBtnUp();
			}
		}
		));
	}
	private void StartDrive(){
		isStartDrive = true;
		isDriving = true;
		// The looping drive sound is picked by two-digit car type: carType 3 plays "car_drive03".
		GameManager.Instance.Play ("car_drive" + string.Format ("{0:00}", GameManager.Instance.currentCar.carType), true, CarObj.gameObject);
	}
	/// <summary>
	/// Counts the tweening.
	/// </summary>
	public void CountTweening(){
		// One tick of the countdown. Each tick's scale tween calls CountTweening again when it
		// finishes, so the ticks chain about one second apart until currentCount passes 0.
		if (currentCount == -1) {
			countSprite.gameObject.SetActive(false);
			return;
		}
		// Old tweens are killed so the previous tick's fade and scale do not fight the new ones.
		List<Tweener> tweens = HOTween.GetTweenersByTarget (countSprite, true);
		foreach (Tweener t in tweens) {
			t.Kill ();
		}
		tweens = HOTween.GetTweenersByTarget (countSprite.transform, true);
		foreach (Tweener t in tweens) {
			t.Kill ();
		}
		GameManager.Instance.Play (currentCount > 0 ? "game_alert_count" : "game_alert_go");
		countSprite.spriteName = "count_" + currentCount.ToString ();
		countSprite.MakePixelPerfect ();
		countSprite.transform.localScale = Vector3.one;
		countSprite.color = Color.white;
		Holoville.HOTween.HOTween.To (countSprite.transform, 1f, new TweenParms().Prop ("localScale", new Vector3 (2f, 2f, 1f))
		.OnStepComplete(CountTweening));
		Holoville.HOTween.HOTween.To (countSprite, 1f, new TweenParms().Prop ("color", new Color (1f, 1f, 1f, 0f)));
		// The "0" tick starts driving. The "1" tick opens the flash window one second later,
		// around the same time as "go".
		if (currentCount == 0) {
			StartDrive ();
		} else if (currentCount == 1) {
			Invoke ("flashTimeStart", 1f);
		}
		currentCount--;
	}
	public bool isAvailableFlash{
		get{
			return _isAvailableFlash;
		}
	}
	
	/// <summary>
	/// Closes the start flash window and sets the booster button to NONE.
	/// </summary>
	private void CancelStartBoostTime(){
		_isAvailableFlash = false;
		controllUI.boosterBtnSet (BoosterState.NONE);
	}
	private void flashTimeStart(){
		_isAvailableFlash = true;
		Invoke ("CancelStartBoostTime", StartFlashBoostTime);
	}
	/// <summary>
	/// Updates the road.
	/// </summary>
	private void UpdateRoad () {
		if (roadObjList.Count == 0) {
			return;
		}
		RoadObject obj = roadObjList[0];
		if (CarObj.transform.localPosition.z - roadSize / 2f >  obj.transform.localPosition.z) {
			// Level objects in the passed segment's range are removed from objectList, so they are
			// not handed out again.
			List<LevelObjectData> removeObjList = GetObjectList(obj.transform.localPosition.z - (roadSize / 2f),obj.transform.localPosition.z + (roadSize / 2f));
			for(int i=0; i<removeObjList.Count; ++i){
				objectList.Remove(removeObjList[i]);
			}
			roadObjList.RemoveAt (0);
			// The moved segment is placed at roadLength * roadSize and restyled for the current
			// background.
			obj.transform.localPosition = new Vector3 (0f, 0f, roadLength * roadSize);
			roadObjList.Add (obj);
			obj.SetRoad(currentBgIndex+1);
			obj.SetLight();
			if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
				for(int i=0, j=bgLeftManager.Count; i<j; i++){
					bgLeftManager [i].RemoveObjList (CarObj.transform.localPosition.z);
					bgRightManager [i].RemoveObjList (CarObj.transform.localPosition.z);
				}
			}
			// The sky is rerolled only when the background index changed since the last recycle.
			if(preBgIndex != currentBgIndex){
				SetRandomSky();
			}
			preBgIndex = currentBgIndex;
			if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
				bgLeftManager [currentBgIndex].CreateRamdomObject (roadLength * roadSize - (roadSize / 2f), roadLength * roadSize + (roadSize / 2f));
			}
			if (GameManager.Instance.deviceQuality != DeviceQuality.Low) {
				bgRightManager [currentBgIndex].CreateRamdomObject (roadLength * roadSize - (roadSize / 2f), roadLength * roadSize + (roadSize / 2f));
			}
			List<LevelObjectData> objData = GetObjectList (roadLength * roadSize - (roadSize / 2f), roadLength * roadSize + (roadSize / 2f));
			obstacleManager.UpdateRoad (CarObj.transform.localPosition.z, objData);
			zombieManager.UpdateRoad (CarObj.transform.localPosition.z, objData);
			roadLength++;
			
			// checkDistance is roadDistance minus the heights of every loaded level after the
			// first. With roadDistance 300 and three loaded levels of scaled height 100, the next
			// level loads once the car passes z 100.
			float checkDistance = roadDistance;
			for (int i=1; i<levelDataList.Count; i++) {
				checkDistance-=levelDataList[i].height * GameManager.Instance.levelSizeRate;
			}
			if(CarObj.transform.localPosition.z > checkDistance){
				SetLevelData();
			}
		}
	}
	/// <summary>
	/// Sets the random sky.
	/// </summary>
	private void SetRandomSky(){
		// The int range 0..4 means all five sky arrays need five textures. The city's bg value 1,
		// 2 or 3 picks the side texture set, and other values keep the current side faces.
		int randomIndex = UnityEngine.Random.Range (0, 5);
		switch (GameManager.Instance.cityList [GameManager.Instance.currentCity].bg [currentBgIndex]) {
		case 1:
			skyMaterial.SetTexture("_FrontTex",sky_front_1[randomIndex]);
			skyMaterial.SetTexture("_LeftTex",sky_front_1[randomIndex]);
			skyMaterial.SetTexture("_RightTex",sky_front_1[randomIndex]);
			skyMaterial.SetTexture("_BackTex",sky_front_1[randomIndex]);
			break;
		case 2:
			skyMaterial.SetTexture("_FrontTex",sky_front_2[randomIndex]);
			skyMaterial.SetTexture("_LeftTex",sky_front_2[randomIndex]);
			skyMaterial.SetTexture("_RightTex",sky_front_2[randomIndex]);
			skyMaterial.SetTexture("_BackTex",sky_front_2[randomIndex]);
			break;
		case 3:
			skyMaterial.SetTexture("_FrontTex",sky_front_3[randomIndex]);
			skyMaterial.SetTexture("_LeftTex",sky_front_3[randomIndex]);
			skyMaterial.SetTexture("_RightTex",sky_front_3[randomIndex]);
			skyMaterial.SetTexture("_BackTex",sky_front_3[randomIndex]);
			break;
		}
		skyMaterial.SetTexture("_UpTex",sky_top[randomIndex]);
		skyMaterial.SetTexture("_DownTex",sky_top[randomIndex]);
	}
	/// <summary>
	/// Shows a blood splat where a hit zombie appears on the windshield. A point behind the camera
	/// has its viewport x mirrored, and x is clamped to 0..1.
	/// </summary>
	public void ZombieHit(Zombie zombie){
		Vector3 tempPos = mainCam.WorldToViewportPoint (zombie.transform.position);
		if (tempPos.z < 0f) {
			tempPos.x = 1f - tempPos.x;
		}
		if (tempPos.x < 0f) {
			tempPos.x = 0f;
		}
		if (tempPos.x > 1f) {
			tempPos.x = 1f;
		}
		CarWindowObject tempObj=null;
		// Bottom and normal splats use separate pools. The first spare object is reused, and a new
		// prefab copy is made only when the pool is empty.
		if(zombie.isBottomBlood){
			if (disableWindowBottomList.Count > 0) {
				tempObj = disableWindowBottomList [0];
				disableWindowBottomList.RemoveAt (0);
			}
			if (tempObj == null) {
				GameObject instantiateBlood = (GameObject)Instantiate (zombieBloodBottomObject);
				instantiateBlood.transform.parent = bloodDebrisParent;
				tempObj = instantiateBlood.GetComponent<CarWindowObject> ();
			}
			enableWindowBottomList.Add (tempObj);
		}else{
			if (disableWindowNormalList.Count > 0) {
				tempObj = disableWindowNormalList [0];
				disableWindowNormalList.RemoveAt (0);
			}
			
			if (tempObj == null) {
				GameObject instantiateBlood = (GameObject)Instantiate (zombieBloodObject);
				instantiateBlood.transform.parent = bloodDebrisParent;
				instantiateBlood.transform.localScale = Vector3.one;
				tempObj = instantiateBlood.GetComponent<CarWindowObject> ();
			}
			enableWindowNormalList.Add (tempObj);
		}
		
		tempObj.Init (CarObj, zombie, tempPos);
	}
	/// <summary>
	/// Moves a finished splat back to its pool: bottom splats by the flag, and others to the pack
	/// pool when bloodPackSprite is set. The Contains checks mean an object that is not currently
	/// shown is left alone, so a repeated call cannot add it to a pool twice.
	/// </summary>
	public void DestroyWindowObj(CarWindowObject obj,bool isBottom){
		if (isBottom) {
			if (enableWindowBottomList.Contains (obj)) {
				disableWindowBottomList.Add(obj);
				enableWindowBottomList.Remove (obj);
			}
		} else {
			if (obj.bloodPackSprite != null) {
				if (enableWindowPackList.Contains (obj)) {
					disableWindowPackList.Add (obj);
					enableWindowPackList.Remove (obj);
				}
			} else {
				if (enableWindowNormalList.Contains (obj)) {
					disableWindowNormalList.Add (obj);
					enableWindowNormalList.Remove (obj);
				}
			}
		}
	}
	/// <summary>
	/// A nurse's blood pack always lands at the centre of the screen and comes from its own pool.
	/// </summary>
	public void NurseThrow(ZombieNurse zombie){
		CarWindowObject tempObj = null;
		if (disableWindowPackList.Count > 0) {
			tempObj = disableWindowPackList [0];
			disableWindowPackList.RemoveAt (0);
		}
		if (tempObj == null) {
			GameObject instantiateBlood = (GameObject)Instantiate (bloodPack);
			instantiateBlood.transform.parent = bloodDebrisParent;
			instantiateBlood.transform.localScale=Vector3.one;
			tempObj = instantiateBlood.GetComponent<CarWindowObject> ();
		}
		tempObj.Init (CarObj, zombie,new Vector3(0.5f,0.5f,0));
		enableWindowPackList.Add (tempObj);
		PlayCarEffectSound ("nurse_blood");
	}
	/// <summary>
	/// Cancelling first keeps only one wiper chain running. Passing false stops it.
	/// </summary>
	public void AutoWiper(bool isAuto){
		CancelInvoke ("delayWiper");
		if (isAuto) {
			delayWiper ();
		}
	}
	/// <summary>
	/// Schedules the next run before wiping, so the chain continues even when CleaningWindow skips
	/// this run.
	/// </summary>
	private void delayWiper(){
		Invoke ("delayWiper", autoWiperDelay);
		CleaningWindow ();
	}
	public void CleaningWindow(){
		// No wiping while the window is broken, the wiper is frozen, the game is paused or not
		// driving, or a popup is open.
		if (CarObj.windowState == CarWindowState.BROKEN || CarObj.isFreezingWiper || isPause || !isDriving || UIManager.Instance.GetCurrentPopup () != null) {
			return;
		}
		CarObj.CleaningWindow ();
		ActualyCleaning ();
	}
	/// <summary>
	/// Calls RemoveByWiper on every shown splat in all three pools.
	/// </summary>
	private void ActualyCleaning(){
		for(int i=0; i< enableWindowBottomList.Count; ++i){
			enableWindowBottomList[i].RemoveByWiper();
		}
		for(int i=0;i<enableWindowNormalList.Count;++i){
			enableWindowNormalList[i].RemoveByWiper();
		}
		for(int i=0; i< enableWindowPackList.Count; ++i){
			enableWindowPackList[i].RemoveByWiper();
		}
	}
	/// <summary>
	/// Ends any FOV tween at once and snaps to the default field of view.
	/// </summary>
	private void RemoveBoostingEffect(){
		List<Tweener> tweens = HOTween.GetTweenersByTarget (mainCam,true);
		foreach (Tweener t in tweens) {
			t.Complete();
			t.Kill();
		}
		mainCam.fieldOfView = defaultFOV;
		
	}
	/// <summary>
	/// Fades obstacles and zombies to half alpha and widens the FOV over boostingEffectDuration.
	/// </summary>
	public void Boosting(){
		obstacleManager.SetAlpha (0.5f);
		zombieManager.SetAlpha (0.5f);
		HOTween.To (mainCam, boostingEffectDuration, new TweenParms ().Prop ("fieldOfView", boostingFOV));
	}
	
	public void FlashBoosting(bool isCount){
		obstacleManager.SetAlpha (0.5f);
		zombieManager.SetAlpha (0.5f);
		HOTween.To (mainCam, boostingEffectDuration, new TweenParms ().Prop ("fieldOfView", boostingFOV));
	}
	/// <summary>
	/// Reverses Boosting: the FOV tweens back and objects return to full alpha.
	/// </summary>
	public void EndBoosting(){
		HOTween.To (mainCam, boostingEffectDuration, new TweenParms ().Prop ("fieldOfView",defaultFOV));
		obstacleManager.SetAlpha (1f);
		zombieManager.SetAlpha (1f);
	}
	private void CompleteTutorial(){
		// After the tutorial-clear message is confirmed, a new run starts through NextRetry.
		UIManager.Instance.OpenMessage (GameManager.Instance.GetTextKey("popup_tutorial_clear"), PopupType.MESSAGE, () => {
			NextRetry();
		});
	}
	/// <summary>
	/// Finishes running car tweens so they cannot overwrite the new position; pos.y becomes the
	/// car's z.
	/// </summary>
	public void SetCarPos(Vector2 pos){
		List<Tweener> tweens = HOTween.GetTweenersByTarget (CarObj.transform,true);
		foreach (Tweener t in tweens) {
			t.Complete();
			t.Kill();
		}
		CarObj.transform.localPosition = new Vector3 (pos.x, 1,pos.y);
	}
	/// <summary>
	/// Starts the drive mission confirm.
	/// </summary>
	public void StartDriveMissionConfirm(){
		// friendBuff is cast to FriendBuff; a positive value also shows its icon, named from the
		// lowercased enum name, in effect slot 0.
		CarObj.SetFriendBuff ((FriendBuff)friendBuff);
		if (friendBuff > 0) {
			controllUI.UpdateEffectIcon(0,"icon_effect_" + ((FriendBuff)friendBuff).ToString().ToLower());
		}
		StartCount ();
	}
	public void Update(){
		bool isPress = false;
		if (isDriving) {
			// Steering is scaled by speed over carMaxSpeed and costs forward speed. With speed 0.2
			// and handle 0.1 the scaled handle is 0.1, so z grows by (0.2 - 0.05) * 100 = 15 per
			// second.
			float tempHandle = CarObj.handle * (CarObj.speed / carMaxSpeed);
			Vector3 pos = CarObj.transform.localPosition;
			
			pos.z += (CarObj.speed-Mathf.Abs(tempHandle)/2f) * Time.deltaTime * 100f;
			// While the car rebounds, Update does not change x or the inside panel.
			if (!CarObj.isRebounding) {
				if (tempHandle < -carHandlingLimit) {
					tempHandle = -carHandlingLimit;
				}
				if (tempHandle > carHandlingLimit) {
					tempHandle = carHandlingLimit;
				}
				// The road's z angle is converted from degrees to radians. A 30 degree spin gives
				// sin 0.5, a drift of 0.2 * 0.5 * 100 = 10 per second toward negative x.
				float tiltSin = Mathf.Sin (roadsParent.transform.localEulerAngles.z / 57.29578f);
				pos.x += tempHandle * Time.deltaTime * 100f - gravity * tiltSin * Time.deltaTime * 100f;
				if (pos.x < -carHandlingLimit) {
					pos.x = -carHandlingLimit;
				}
				if (pos.x > carHandlingLimit) {
					pos.x = carHandlingLimit;
				}
				insideSpin.transform.localPosition = new Vector3 (tiltSin * -insideSpinAmount, 0f, 0f);
			}
			
			CarObj.transform.localPosition = pos;
			// The fog stays 50 units ahead of the car.
			fog.transform.localPosition = new Vector3(0f,5f,pos.z+50f);
			// An empty tank stops any boost and brakes; otherwise the brake is released each
			// frame.
			if (CarObj.currentFuel <= 0f) {
				if(CarObj.isBoosting){
					CarObj.StopBoosting();
				}
				CarObj.Breaking ();
			} else if (!isPress ) {
				CarObj.BrekingRelease ();
			}
		}
		// Runs even when not driving, so a car moved by SetCarPos still recycles segments.
		UpdateRoad ();
	}
	/// <summary>
	/// Triggers the game over flow once fuel is at or below 0.
	/// </summary>
	public void CheckGameOver(){
		if (CarObj.currentFuel <= 0f) {
			GameOverHP();
		}
	}
	/// <summary>
	/// A zombie hit extends the combo and an obstacle hit resets it. The shown number is the combo
	/// before this hit, so the first zombie shows "0" without combo styling.
	/// </summary>
	public void Combo(bool zombie,Vector3 pos){
		if (zombie) {
			
			GameManager.DebugLog(mainCam.WorldToScreenPoint(pos) + "//" + mainCam.WorldToViewportPoint(pos));
			Vector3 convertViewportPos = mainCam.WorldToViewportPoint(pos);
			if (convertViewportPos.z < 0f) {
				convertViewportPos.x = 1f - convertViewportPos.x;
			}
			// The number is kept between 15% and 85% of screen width.
			if (convertViewportPos.x < 0.15f) {
				convertViewportPos.x = 0.15f;
			}
			if (convertViewportPos.x > 0.85f) {
				convertViewportPos.x = 0.85f;
			}
			if (currentCombo > 0) {
				int combo = currentCombo / comboUnit;
				// Bonuses apply when the count before this hit is a multiple of 10. For example,
				// when 10 hits came before, combo is 1 and the bonus is 0.01.
				if (combo > 0 && currentCombo % comboUnit == 0) {
					controllUI.UpdateEffectIcon (1, "icon_effect_combo");
					controllUI.GetCombo (combo * comboIncreasePercent);
					CarObj.SetComboState (combo * comboIncreasePercent);
				}
				SetZombieHitEffect (currentCombo, convertViewportPos, true);
			} else {
				SetZombieHitEffect (currentCombo, convertViewportPos, false);
			}
			currentCombo++;
			if (currentCombo > maxCombo) {
				maxCombo = currentCombo;
			}
			hitZombieCount++;
			
		} else {
			// Clears the combo, its car state and the combo icon in slot 1.
			currentCombo = 0;
			CarObj.SetComboState (0);
			controllUI.UpdateEffectIcon (1, string.Empty);
			hitObstacleCount++;
		}
	}
	private void SetZombieHitEffect(int count,Vector3 pos,bool isCombo){
		SetObjectSprite (comboNumSprite, count.ToString (), pos, isCombo);
	}
	/// <summary>
	/// Creates a new prefab copy under comboParent for each hit and passes the text, viewport
	/// position and combo flag to its ComboObject.
	/// </summary>
	private void SetObjectSprite(GameObject obj,string text,Vector3 pos,bool isCombo){
		GameObject objInstance = Instantiate (obj)as GameObject;
		objInstance.transform.parent = comboParent;
		objInstance.transform.localScale = Vector3.one;
		objInstance.GetComponent<ComboObject> ().Init (text,pos,isCombo);
	}
	/// <summary>
	/// Destroys obj 0.1 s after its visible time has passed.
	/// </summary>
	private IEnumerator completeCombo(GameObject obj,float visibleTime){
		yield return new WaitForSeconds (visibleTime + 0.1f);
		Destroy (obj);
	}
}
