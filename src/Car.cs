/*
 * Simulates the player's vehicle during a drive: each frame Update advances speed through gear
 * bands, burns fuel and eases the steering value toward its target while DriveManager reports
 * driving. SetCarData loads a frame prefab and copies a CarData record into the tuning fields, and
 * it must run before window, wiper and steering visuals can change, since those references come
 * from the prefab. Collisions and hit methods lower speed and HP, and SetHP turns the HP fraction
 * into window states, fire and smoke. Gauge values feed Flash and Boost, which raise maxSpeed
 * until EndBoosting fires by timed Invoke. Several delayed effects are scheduled by method name,
 * so renaming those private methods breaks them silently.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Car : MonoBehaviour
{
	/// <summary>
	/// Blur strength set when a flash or boost starts; EndBoosting tweens it back to zero.
	/// </summary>
	private const float motionBlurAmount=0.55f;
	private float _handle;
	public MotionBlur motionBlur;
	public bool shakeLeft;
	public bool shakeTop;
	/// <summary>
	/// Fuel bonus ratio used by AddFuel, derived from the car's summed upgrade levels in
	/// SetCarData.
	/// </summary>
	private float chargePercent;
	public float defaultMaxSpeed=100;
	[HideInInspector]
	public bool isBoosting=false;
	public float speed=1;
	public float accel=1;
	public Vector2 shakeLimit=new Vector2(5,3);
	public Vector2 shakeDefaultSpeed=new Vector2(0.6f,0.5f);
	public Vector2 shakeSpeed=new Vector2(0.5f,0.3f);
	public float constHandling = 0.1f;
	public float breaking = 0.001f;
	public float duration = 100;
	public float maxFuel=100;
	public float currentFuel=100;
	public float maxHP = 100;
	private float currentHP=100;
	public float currentBooster=200;
	public float maxBooster=200;
	public float boostingMaxSpeed=0.4f;
	public float boostingTime=5;
	public float flashBoostingTime=1.0f;
	[HideInInspector]
	public float maxSpeed=100;
	public float handlingLimit=1;
	public float handlingAngleLimit=60;
	public float frameAngleLimit=10;
	public Vector3 size=Vector3.one;
	public string texture;
	public UISprite handleSprite;
	public float[] windowHPGrade=new float[4];
	/// <summary>
	/// Acceleration to restore after an obstacle sets accel to zero or a boost starts; captured in
	/// Awake and again in SetCarData.
	/// </summary>
	private float constAccel;
	public float dashDistance=0.1f;
	private CarWindowState _windowState;
	/// <summary>
	/// Camera height range spread over viewHeightLength car view steps in SetCarData; step 1 gives
	/// the minimum and step 10 the maximum.
	/// </summary>
	private float viewHeightMin=0.08f;
	private float viewHeightMax=0.22f;
	private int viewHeightLength=10;
	/// <summary>
	/// Blood overlay Y range, walked in the opposite direction to camera height as the car view
	/// step rises.
	/// </summary>
	private float bloodPosMin = 0.6f;
	private float bloodPosMax = 0.2f;
	public CarControllUI carInsideUI;
	/// <summary>
	/// Amounts added by the current friend buff, keyed by field name, so ResetFriendBuff can
	/// subtract exactly what was added.
	/// </summary>
	private Dictionary<string,float> currentFriendBuff=new Dictionary<string, float>();
	public int gear=5;
	public float speedGear=0.2f;
	public float handleMovingSpeed = 0.5f;
	public float fuelUsePerSec=1;
	public float maxCamAngleLimit=8;
	
	/// <summary>
	/// Steering value; positive steers right. The setter caps only the upper end at handlingLimit,
	/// and Update clamps the lower end.
	/// </summary>
	public float handle
	{
		get { return _handle;}
		set { _handle=value>handlingLimit?handlingLimit:value;}
	}
	public bool isAutoBoosting=false;
	/// <summary>
	/// Setting this also tells DriveManager and the in-car UI, so the wiper state stays in step
	/// across all three.
	/// </summary>
	public bool isAutoWiper{
		get { return _isAutoWiper;}
		set {
			DriveManager.Instance.AutoWiper(value);
			carInsideUI.OnWiperSet(value);
			_isAutoWiper=value;}
	}
	
	public float fenceCollisionReduceSpeed=1.0f;
	public float fenceCollisionReboundDistance=1.0f;
	public GameObject brokenSet;
	public GameObject brokenSetFire1;
	public GameObject brokenSetFire2;
	public GameObject brokenSetFire3;
	public GameObject brokenSetSmoke1;
	public GameObject brokenSetSmoke2;
	public float fire1ActiveHP;
	public float fire2ActiveHP;
	public float fire3ActiveHP;
	public float smoke1ActiveHP;
	public float smoke2ActiveHP;
	public float brokenSetMinimumScale;
	[HideInInspector]
	private bool isBreaking=false;
	public bool isFreezingWiper=false;
	public UIAtlas[] frameAtlas;
	public Light lightL;
	public Light lightR;
	
	private bool _isAutoWiper=false;
	public GameObject currentFrameObj;
	public Transform frameParent;
	public UISpriteAnimation wiperAnimationLeft;
	public UISpriteAnimation wiperAnimationRight;
	/// <summary>
	/// Only ever moves to a later state: assigning an earlier or equal value is ignored, and
	/// ResetWindowState is the only way back to NORMAL.
	/// </summary>
	public CarWindowState windowState
	{
		get{return _windowState;}
		set{
			if(value>_windowState){
				_windowState=value;
				SetWindowStatus(value);
			}
		}
	}
	
	public void ResetWindowState(){
		_windowState=CarWindowState.NORMAL;
		SetWindowStatus(CarWindowState.NORMAL);
	}
	
	/// <summary>
	/// Takes HP as a 0–1 fraction and picks the first grade it exceeds. With maxHP 100 and grades
	/// 80, 60, 40, 20, a fraction of 0.7 fails 0.8 and passes 0.6, giving state 1. Falling below
	/// every grade goes to BROKEN and plays the broken window sound once.
	/// </summary>
	public void SetWindowStatus(float hp){
		for(int i=0;i<windowHPGrade.Length;i++){
			if(hp> windowHPGrade[i]/maxHP){
				windowState=(CarWindowState)i;
				return;
			}
		}
		
		if(windowState!=CarWindowState.BROKEN){
			windowState=CarWindowState.BROKEN;
			GameManager.Instance.Play("car_brokenwindow",false,DriveManager.Instance.mainCam.gameObject);
		}
	}
	
	public Transform mainCamTransform;	
	public Vector3 mainCamDefaultPos;
	
	private UISprite windowSprite;
	private UISpriteAnimation windowSpriteAni;
	
	private bool isNotControlHandle=false;
	
	private AudioSource engineAudioSource;
	public float levelUseFuel=0;
	 
	public void CleaningWindow(){
		wiperAnimationLeft.enabled = true;
		wiperAnimationLeft.ResetToBeginning();
		wiperAnimationRight.enabled = true;
		wiperAnimationRight.ResetToBeginning();
		GameManager.Instance.Play("car_wipers",false,mainCamTransform.gameObject);
	}
	private string currentPlaySound;
	public void SetWindowStatus(CarWindowState state){
		Debug.Log("SetWindowStatus!!   "+ state);

		// Both references come from the frame prefab in SetCarData, so before that runs the call
		// does nothing.
		if(windowSprite==null || windowSpriteAni==null){
			return;
		}

		// BROKEN plays the crack animation and turns auto wiping off; other states pick a
		// two-digit sprite name, so state 0 shows "01".
		if(state==CarWindowState.BROKEN){
			windowSpriteAni.enabled=true;
			windowSpriteAni.ResetToBeginning();
			isAutoWiper=false;
		}else{
			windowSprite.spriteName = string.Format("{0:00}",(int)state+1);
		}


	}

	public bool isTilting;
	private float targetHandling;
	public EaseType tiltingEase;
	private Tweener tiltingTweener;
	/// <summary>
	/// Replaces any earlier frame prefab, finds its window, wiper and steering wheel children by
	/// fixed path, and copies tuning from data. It ends by resetting HP to full and the window to
	/// NORMAL.
	/// </summary>
	public void SetCarData(CarData data){
		if(currentFrameObj!=null){
			Object.Destroy(currentFrameObj);
			currentFrameObj=null;
		}
		currentFrameObj = Object.Instantiate(Resources.Load("Prefabs/Car/frame"+data.frame)) as GameObject ;
		currentFrameObj.transform.parent = frameParent;
		currentFrameObj.transform.localScale=Vector3.one;
		currentFrameObj.transform.localPosition=Vector3.zero;
		Debug.Log("SetCarData   "+data.frame+"//"+currentFrameObj);

		windowSpriteAni = currentFrameObj.transform.FindChild("window").FindChild("window").GetComponent<UISpriteAnimation>();
		windowSprite = currentFrameObj.transform.FindChild("window").FindChild("window").GetComponent<UISprite>();
		wiperAnimationLeft = currentFrameObj.transform.FindChild("wiper_l").FindChild("wiper_l").GetComponent<UISpriteAnimation>();
		wiperAnimationRight = currentFrameObj.transform.FindChild("wiper_r").FindChild("wiper_r").GetComponent<UISpriteAnimation>();
		handleSprite=currentFrameObj.transform.FindChild("handle").GetComponent<UISprite>();
		maxHP=data.windowhp;
		currentHP=data.windowhp;
		
		//engine charge
		int sumLevel = 0;
		if(data.upgradeCost != null && data.upgradeCost.Count > 0) {
			foreach(KeyValuePair<string, Dictionary<string, int>> kv in GameManager.Instance.playerData.carLevel) {
				if(kv.Key == data.carId.ToString()) {
					foreach(KeyValuePair<string, int> innerKv in kv.Value) {
						sumLevel += innerKv.Value;
					}
					break;
				}
			}

			// The sum and 4 are integers, so the division truncates before scaling: a sum of 10
			// gives 6/4 = 1, a charge of 0.1; a sum of 7 gives 0.
			chargePercent = ((sumLevel-4) / 4 * 0.1f);
		} else {
			chargePercent = 0.6f;
		}
		
		maxFuel=data.hp;
		currentFuel=data.hp;
		maxSpeed=defaultMaxSpeed=data.maxSpeed;
		boostingMaxSpeed=data.boosterMaxSpeed;
		accel=data.accel;
		constAccel=accel;
		breaking=data.breaking;
		duration=data.duration;
		constHandling=data.handling;
		boostingTime=data.boostingTime;
		// A zero limit would make HandlingEffect divide by zero, so zero falls back to a default.
		handlingLimit=data.handlingLimit==0?0.1f:data.handlingLimit;
		handlingAngleLimit=data.handlingAngleLimit==0?60:data.handlingAngleLimit;
		windowHPGrade[0]=data.window1;
		windowHPGrade[1]=data.window2;
		windowHPGrade[2]=data.window3;
		windowHPGrade[3]=data.window4;
	
		// Gap is (0.22−0.08)/9 ≈ 0.0156, so carView 1 puts the camera at 0.08 and carView 10 at
		// 0.22.
		float heightGap=(viewHeightMax-viewHeightMin)/(viewHeightLength-1);
		mainCamDefaultPos=new Vector3(0,viewHeightMin+heightGap*(data.carView-1),0);
		mainCamTransform.localPosition=mainCamDefaultPos;
		
		// Gap is (0.6−0.2)/9 ≈ 0.044, so carView 1 gives 0.6 and carView 10 gives 0.2.
		float bloodGap = (bloodPosMin - bloodPosMax) / (viewHeightLength-1);
		DriveManager.Instance.bloodPosY = bloodPosMin - bloodGap * (data.carView - 1);
		
		Vector3 localPos;
		localPos=lightL.transform.localPosition;
		lightL.transform.localPosition=new Vector3(localPos.x, data.lightHeight, localPos.z);
		localPos=lightR.transform.localPosition;
		lightR.transform.localPosition=new Vector3(localPos.x, data.lightHeight, localPos.z);
		
		lightL.range = data.lightRange;
		lightR.range = data.lightRange;
		lightL.spotAngle = data.lightAngle;
		lightR.spotAngle = data.lightAngle;
		lightL.intensity = data.lightIntensity;
		lightR.intensity = data.lightIntensity;
		
		Color tempColor = GameManager.Instance.GetColor(data.lightColor);
		lightL.color = tempColor;
		lightR.color = tempColor;
		SetHP(1.0f);
		ResetWindowState();
	}
	/// <summary>
	/// Undoes each recorded buff amount by subtracting it, then forgets the record.
	/// </summary>
	public void ResetFriendBuff(){
		foreach(KeyValuePair<string,float> kv in currentFriendBuff){
			switch (kv.Key){
			case "maxHP":
				maxHP-=kv.Value; break;
			case	"currentHP":
				currentHP-=kv.Value; break;
			case	"defaultMaxSpeed":
				defaultMaxSpeed-=kv.Value; break;
			case	"boostingMaxSpeed":
				boostingMaxSpeed-=kv.Value; break;
			case	"accel":
				accel-=kv.Value; break;
			case	"boostingTime":
				boostingTime-=kv.Value; break;
			}
		}
		
		currentFriendBuff.Clear();
	}
	/// <summary>
	/// Adds the current car's upgrade values for one buff type and records them. The record is
	/// cleared first, so amounts from an earlier buff can only be removed by calling
	/// ResetFriendBuff before this.
	/// </summary>
	public void SetFriendBuff(FriendBuff buff){
		CarData data = GameManager.Instance.currentCar;
		currentFriendBuff.Clear();
		switch(buff){
		case FriendBuff.MECHANIC:
			maxHP+=data.upgradeHp;
			currentHP+=data.upgradeHp;
			
			currentFriendBuff.Add("maxHP",data.upgradeHp);
			currentFriendBuff.Add("currentHP",data.upgradeHp);
			break;
		case FriendBuff.SHOOTER:
			defaultMaxSpeed+=data.upgradeMaxSpeed;
			boostingMaxSpeed+=data.upgradeBoostingMaxSpeed;
			maxSpeed=defaultMaxSpeed;
			
			currentFriendBuff.Add("defaultMaxSpeed",data.upgradeMaxSpeed);
			currentFriendBuff.Add("boostingMaxSpeed",data.upgradeBoostingMaxSpeed);
			break;
		case FriendBuff.CRAZY:
			accel+=data.upgradeSpeed;
			boostingTime+=data.upgradeBoostingTime;
			
			currentFriendBuff.Add("accel",data.upgradeSpeed);
			currentFriendBuff.Add("boostingTime",data.upgradeBoostingTime);
			break;
		}
	}
	
	/// <summary>
	/// Locks steering input for time seconds; a later call restarts the timer. Has no effect while
	/// boosting, and Flash and Boost clear the lock.
	/// </summary>
	public void NotControlHandle(float time){
		if(isBoosting){
			return;
		}
		
		CancelInvoke("CanControlHandle");
		isNotControlHandle=true;
		Invoke("CanControlHandle", time);
	}
	private void CanControlHandle(){
		isNotControlHandle=false;
	}
	
	/// <summary>
	/// Sets the wiper freeze flag for time seconds, restarting the timer on each call.
	/// </summary>
	public void FreezeWiper(float time){
		CancelInvoke("CanControlWiper");
		isFreezingWiper=true;
		Invoke("CanControlWiper", time);
	}
	private void CanControlWiper(){
		isFreezingWiper=false;
	}
	
	public void ChangingView(Vector3 view){
		ChangingView(view,0);
	}
	private void removeTweenCam(){
		// Completes each camera tween before killing it, so the camera lands on each tween's end
		// value rather than stopping partway.
		List<Tweener> tweeners=HOTween.GetTweenersByTarget(mainCamTransform,true);
		if(tweeners!=null){
			for(int i=0;i<tweeners.Count;i++){
				tweeners[i].Complete();
				tweeners[i].Kill();
			}
		}
	}
	/// <summary>
	/// Snaps the camera rotation at once; with a positive time, ResetChangeView later tweens it
	/// back to zero over one second.
	/// </summary>
	public void ChangingView(Vector3 view,float time){
		GameManager.Instance.RemoveTweenObject(mainCamTransform);
		mainCamTransform.localEulerAngles=view;
		if(time>0){
			CancelInvoke("ResetChangeView");
			Invoke("ResetChangeView",time);
		}
	}
	public void ResetChangeCam(){
		CancelInvoke("ResetChangeView");
		ResetChangeView();
	}

	private void ResetChangeView()
	{
		GameManager.Instance.RemoveTweenObject(mainCamTransform);
		HOTween.To(mainCamTransform,1f,new TweenParms().Prop("localRotation",Vector3.zero).OnComplete(DriveManager.Instance.completeShaking));
	}
	private void ResetCamY(){
		removeTweenCam();
		// Relative tween by minus the current Y angle, which returns Y to zero, then chains into
		// ResetCamZ to do the same for Z.
		HOTween.To(mainCamTransform,0.3f,new TweenParms().Prop("localEulerAngles",new PlugVector3Y(-mainCamTransform.localEulerAngles.y,true)).OnComplete(ResetCamZ));
	}
	private void ResetCamZ(){
		removeTweenCam();
		HOTween.To(mainCamTransform,0.3f,new TweenParms().Prop("localEulerAngles",new PlugVector3Z(-mainCamTransform.localEulerAngles.z,true)));
	}
	/// <summary>
	/// The amount is scaled by DriveManager's defense buff, cut to a tenth with a bumper item, and
	/// speed never goes below zero. With amount 5, a buff of 1 and a bumper, speed drops by 0.5.
	/// </summary>
	public void ReduceSpeed(float amount){
		
		amount *= DriveManager.Instance.defenseBuffVel;
		if( GameManager.Instance.CheckCarItemEnable(CarItemType.BUMPER) )
		{
			amount/=10;
		}

		if((speed-amount)>0){
			speed-=amount;
		}else{
			speed=0;
		}
	}
	/// <summary>
	/// HP as a fraction of maxHP, the same scale SetHP takes.
	/// </summary>
	public float GetCurrentHP(){
		
		return currentHP/maxHP;
	}
	public void InitCar(float roadWidth){
		
	}
	
	// Use this for initialization
	void Awake () {
		constAccel = accel;
		maxSpeed = defaultMaxSpeed;
		if( GameManager.Instance.cityList != null &&
		    GameManager.Instance.cityList.ContainsKey(GameManager.Instance.currentCity) )
		{
			// Per-second fuel burn comes from the current city's entry when one exists; otherwise
			// the inspector value stays.
			fuelUsePerSec = (GameManager.Instance.cityList[GameManager.Instance.currentCity]).reduce_time;
		}

	}
	void Start(){
		isTilting = GameManager.Instance.controlType==ControlType.TILTING;
		
		engineAudioSource = gameObject.GetComponent<AudioSource>();
		if(engineAudioSource==null){
			engineAudioSource=gameObject.AddComponent<AudioSource>();
		}
	}
	// Update is called once per frame
	public void Update () {
		if(DriveManager.Instance.isDriving){
			// Braking lowers speed by a fixed rate per second and is never set while boosting.
			if(isBreaking){
				speed -= (breaking*Time.deltaTime*100);
				if(speed <= 0){
					speed=0;
				}
			}else{
				// Gears split maxSpeed into equal bands. Below maxSpeed, speed rises faster in low
				// gears, since speedGear is divided by currentGear/gear: with speedGear 0.2 and 5
				// gears, gear 1 gets accel×1 and gear 5 gets accel×0.2. Above maxSpeed, speed
				// falls at accel×speedGear×currentGear/gear. Top gear within half a band of
				// maxSpeed (90–100 when maxSpeed is 100) uses an extra ×speedGear×3 factor.
				int currentGear = GetCurrentGear();
				if(isBoosting){
					if(currentGear == gear && speed >= (maxSpeed-(maxSpeed/gear)/2))
					{
						speed= speed < maxSpeed?speed+ accel* speedGear*3 *100*Time.deltaTime:speed- accel*(speedGear*((float)currentGear/(float)gear))*100*Time.deltaTime;
					} else {
					speed= speed < maxSpeed?speed+ accel* 100*Time.deltaTime:speed- accel*(speedGear*((float)currentGear/(float)gear))*100*Time.deltaTime;
					}
				}else{
					if(currentGear == gear && speed >= (maxSpeed-(maxSpeed/gear)/2))
					{
						speed= speed < maxSpeed?speed+ accel*(speedGear/((float)currentGear/(float)gear))*speedGear*3*100*Time.deltaTime:speed- accel*(speedGear*((float)currentGear/(float)gear))*100*Time.deltaTime;
					} else {
						speed= speed < maxSpeed?speed+ accel*(speedGear/((float)currentGear/(float)gear))*100*Time.deltaTime:speed- accel*(speedGear*((float)currentGear/(float)gear))*100*Time.deltaTime;
					}
				}
			}
			
			// A stopped car asks DriveManager to check for game over on every frame it stays at
			// zero.
			if(speed<=0){
				DriveManager.Instance.CheckGameOver();
			}
			
			// Volume follows speed over defaultMaxSpeed, so a boost past that speed asks for a
			// volume above 1.
			engineAudioSource.volume = speed/defaultMaxSpeed;
			// No fuel is burned during a flash or boost.
			if(!isBoosting && !isFlash)
			{
				currentFuel-=(fuelUsePerSec+levelUseFuel)*Time.deltaTime;
			}

			if(currentFuel <= 0)
			{
				currentFuel = 0;
				carInsideUI.boosterBtnSet(BoosterState.NONE);
			}
		
			// Moves handle a fraction of the way to targetHandling each frame, so steering eases
			// in and out instead of jumping.
			handle+=(targetHandling-handle)*Time.deltaTime*handlingSensitive;
			if(handle>handlingLimit){
				handle=handlingLimit;
			}
			else if(handle<-handlingLimit){
				handle=-handlingLimit;
			}
			HandlingEffect();
			
		}
	}
	/// <summary>
	/// Adds the chargePercent bonus: 10 fuel with a charge of 0.6 adds 16, capped at maxFuel.
	/// </summary>
	public void AddFuel(float fuel)
	{
		currentFuel +=fuel+fuel* chargePercent;
		if(currentFuel > maxFuel)
		{
			currentFuel = maxFuel;
		}
	}
	public void AddFuelPercent(float percent)
	{
		currentFuel +=maxFuel*(percent);
		if(currentFuel > maxFuel)
		{
			currentFuel = maxFuel;
		}
	}
	/// <summary>
	/// Bands are maxSpeed/gear wide and gears start at 1: with maxSpeed 100 and 5 gears, speed 45
	/// is gear 3, and speed 100 reports gear 6.
	/// </summary>
	public int GetCurrentGear(){
		return (int)(speed/(maxSpeed/gear))+1;
	}
	public void ResetHandling(){
		handle=0;
		HandlingEffect();
	}
	public void HandlingRight(){
		TiltingHandling(1f);
	}
	/// <summary>
	/// Turns the wheel sprite, the inside panel and the car body in proportion to
	/// handle/handlingLimit, each up to its own angle limit.
	/// </summary>
	private void HandlingEffect(){
		if(handleSprite==null){
			return;
		}
		
		handleSprite.transform.localEulerAngles=new Vector3(0,0,-handle/handlingLimit*handlingAngleLimit);	
		DriveManager.Instance.insidePanel.localEulerAngles = new Vector3(0,0,-handle/handlingLimit*frameAngleLimit);
		transform.localEulerAngles = new Vector3(0, handle/handlingLimit*maxCamAngleLimit, -handle/handlingLimit*maxCamAngleLimit );
	}
	public void HandlingLeft(){
		TiltingHandling(-1f);
	}
	public void ResetHandle()
	{
		handle =0;
		targetHandling = 0;
	}
	public float handlingSensitive = 1;
	public float releasingSpeed = 0.1f;
	public float tiltingGap = 0.1f;
	/// <summary>
	/// Sets only the target; Update eases handle toward it. In tilting control the input is first
	/// scaled by the player's sensitivity. Ignored while steering is locked or not driving.
	/// </summary>
	public void TiltingHandling(float tilting)
	{
		if(isNotControlHandle || DriveManager.Instance.isDriving != true) return;
		if(isTilting)
		{
			tilting *= DriveManager.Instance.currentSensi;
		}
		targetHandling = handlingLimit * tilting;
	}
	/// <summary>
	/// Unlike TiltingHandling this writes handle directly, skipping the easing.
	/// </summary>
	public void TiltingReleasing(float tilting)
	{
		if(isNotControlHandle || DriveManager.Instance.isDriving != true) return;
		handle = handlingLimit * tilting;
	}
	public void HandlingRelease()
	{
		TiltingHandling(0f);
	}
	
	
	public void Breaking(){
		if(!isBoosting)
		{
			isBreaking = true;
		}
	}
	public void BrekingRelease(){
		isBreaking = false;
	}
	
	/// <summary>
	/// Sorts hits by the other object's name: zombies count toward the combo as a hit, while
	/// obstacles and fences break it unless a flash or boost is running. Fences also slow the car
	/// and push it back toward the road. Every collision is counted by name at the end.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if ( collision.gameObject.name.Contains("zombie") )
		{
			DriveManager.Instance.Combo(true,collision.transform.position);
		}
		else if( collision.gameObject.name.Contains("obstacle") )
		{
			if(!isBoosting && !isFlash)
			{
				DriveManager.Instance.Combo(false,collision.transform.position);
			}
		}
		else if(collision.gameObject.name=="fence_l")
		{
			GameManager.Instance.Play("crash_obj", false, collision.gameObject);
			ReduceSpeed(fenceCollisionReduceSpeed);
			ReboundCar(fenceCollisionReboundDistance);
			if(!isBoosting && !isFlash)
			{
				DriveManager.Instance.Combo(false,collision.transform.localPosition);
			}
		}
		else if(collision.gameObject.name=="fence_r")
		{
			GameManager.Instance.Play("crash_obj", false, collision.gameObject);

			ReduceSpeed(fenceCollisionReduceSpeed);
			ReboundCar(-fenceCollisionReboundDistance);
			if(!isBoosting && !isFlash)
			{
				DriveManager.Instance.Combo(false,collision.transform.localPosition);
			}
		}

		DriveManager.Instance.AddCountObject(collision.gameObject.name);
	}
	public bool isRebounding;
	/// <summary>
	/// Relative tween on local X; a positive distance moves the car away from the left fence, a
	/// negative one away from the right.
	/// </summary>
	private void ReboundCar(float distance){
		isRebounding=true;
		HOTween.To(transform,0.2f,new TweenParms().Prop("localPosition",new PlugVector3X(distance,true),true).OnComplete(delegate {
			isRebounding=false;
		}));
	}
	public BombManager bomb;
	public void BombDrop(){
		bomb.StartAni(this);
	}
	/// <summary>
	/// While pressed against a fence the car keeps losing speed each physics step, except during a
	/// full boost.
	/// </summary>
	void OnCollisionStay(Collision collision){
		if(!isBoosting){
			if(collision.gameObject.name=="fence_l" || collision.gameObject.name=="fence_r"){
				ReduceSpeed(DriveManager.Instance.fenceSpeedReduce);
			}
		
		}
	}
	private void CheckPoint(GameObject obstacle)
	{

	}
	/// <summary>
	/// Ignored during a flash or boost. A positive damageTime zeroes accel and restores it after
	/// that time scaled by the defense buff.
	/// </summary>
	public void ObstacleHit(Obstacle obstacle)
	{
		if(isBoosting || isFlash)
		{
			return;
		}
		ReduceSpeed(obstacle.speedReduce);
		DamageCar(obstacle);
		if(obstacle.damageTime > 0)
		  {
			accel = 0;
			Invoke("returnConstAccel", obstacle.damageTime*DriveManager.Instance.defenseBuffAcc);
		}
	}
	/// <summary>
	/// Subtracts HP in one of three ways: NUM subtracts damage directly; MAX_PERCENT with maxHP 200
	/// and damage 25 removes 50; CURRENT_PERCENT with 80 HP and damage 25 removes 20. Fuel can
	/// change too, then SetHP refreshes the window and fire effects.
	/// </summary>
	public void DamageCar(Obstacle obstacle)
	{
		ReduceSpeed(obstacle.speedReduce);
		switch(obstacle.damageType)
		{
			case DamageType.NUM:
				currentHP-=obstacle.damage;
			break;
			case DamageType.MAX_PERCENT:
				currentHP-=maxHP*(obstacle.damage/100);
			break;
			case DamageType.CURRENT_PERCENT:
				currentHP-=currentHP*(obstacle.damage/100);
			break;
		}

		currentFuel+=obstacle.fuel;
		SetHP(currentHP/maxHP);
		
		if(obstacle.damageTime > 0)
		  {
			accel = 0;
			ReturnConstAccel(obstacle.damageTime*DriveManager.Instance.defenseBuffAcc);
		  }
	}
	public void AddHP(float percent)
	{
		SetHP( percent+currentHP/maxHP);
	}
	/// <summary>
	/// Takes HP as a 0–1 fraction, clamps it, stores it back as absolute HP, and updates window
	/// state, UI and effects.
	/// </summary>
	public void SetHP(float percent)
	{
		// Zero or less goes to the destroyed state.
		if(percent <= 0){
			percent = 0;
			// The marker child is created only once, no matter how often HP reaches zero.
			if(transform.FindChild("boom_effect")==null){
				GameObject tmp=new GameObject("boom_effect");
				tmp.transform.parent=transform;
				tmp.transform.localPosition=Vector3.zero;
			}
		}

		if(percent > 1)
		{
			percent=1;
		}
		currentHP=percent*maxHP;
		SetWindowStatus(percent);
		carInsideUI.UpdateHP(currentHP,maxHP);


		// Only the fire with the strictly highest threshold plays sound; with tied thresholds none
		// does.
		fireSet(brokenSetFire1,fire1ActiveHP,percent,fire1ActiveHP>fire2ActiveHP && fire1ActiveHP>fire3ActiveHP);
		fireSet(brokenSetFire2,fire2ActiveHP,percent,fire2ActiveHP>fire1ActiveHP && fire2ActiveHP>fire3ActiveHP);
		fireSet(brokenSetFire3,fire3ActiveHP,percent,fire3ActiveHP>fire1ActiveHP && fire3ActiveHP>fire2ActiveHP);
		fireSet(brokenSetSmoke1,smoke1ActiveHP,percent);
		fireSet(brokenSetSmoke2,smoke2ActiveHP,percent);


	}
	void fireSet(GameObject go, float activeHP, float percent){
		fireSet(go,activeHP,percent,false);
	}
	/// <summary>
	/// The effect shows once percent is at or below activeHP. Its scale grows from
	/// brokenSetMinimumScale at the threshold to 1 at zero: minimum 0.5, activeHP 0.4 and percent
	/// 0.2 give 0.75.
	/// </summary>
	void fireSet(GameObject go, float activeHP, float percent, bool soundEffect){
		if(percent<=activeHP){
			if(go.gameObject.activeSelf==false){
				go.gameObject.SetActive(true);
			}
			
			
			float fireScale = (percent<=0)?1:brokenSetMinimumScale+ ((1-brokenSetMinimumScale)*(1-percent/activeHP));
			go.transform.localScale=new Vector3(fireScale,fireScale,1);
			if(soundEffect){
				fireSound(fireScale);
			}
		}else{
			if(go.gameObject.activeSelf==true){
				go.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Reuses one fire_effect child as the sound source and passes the fire scale as the volume.
	/// </summary>
	void fireSound(float vol){
		if(transform.FindChild("fire_effect")==null){
			GameObject tmp=new GameObject("fire_effect");
			tmp.transform.parent=transform;
			tmp.transform.localPosition=Vector3.zero;
		}
		
		GameManager.Instance.Play("car_fire",true, transform.FindChild("fire_effect").gameObject,vol);
	}
	/// <summary>
	/// Adds a percentage of maxFuel: 25 with maxFuel 100 adds 25, capped at the maximum.
	/// </summary>
	private void GetFuel(float amount)
	{
		currentFuel += maxFuel*(amount/100);
		if(currentFuel > maxFuel)
		{
			currentFuel = maxFuel;
		}
	}
	public void GetItem(RoadItemType type,float amount)
	{
		switch(type)
		{
		case RoadItemType.HP:
			// The HP road item refills fuel, not HP.
			GetFuel(amount);
			carInsideUI.IconEffectGetHP(amount);
			break;
		case RoadItemType.BOOSTER:
			EnforceBoosting();
			break;
		case RoadItemType.TIME:
			carInsideUI.GetTime(amount);
			break;
		case RoadItemType.COIN:
			DriveManager.Instance.getCoin ++;
			carInsideUI.GetCoin();
			break;
		}
	}
	
	private void GetHP(float hp)
	{
		currentHP += maxHP*(hp/100);
		if(currentHP > maxHP)
		{
			currentHP = maxHP;
		}
		SetHP(currentHP/maxHP);
	}
	private void GetBooster(float booster)
	{
		UpdateBooster(booster);
	}
	/// <summary>
	/// Sets the gauge from a 0–1 fraction and refreshes it through UpdateBooster without adding
	/// anything.
	/// </summary>
	public void SetBooster(float percent){
		currentBooster = percent * maxBooster;
		UpdateBooster(0);
	}
	private float comboIncreasePercent=0;
	public void ZombieHit(Zombie zombie)
	{
		if(zombie.booster>0){
			// Zombies give half the booster during a flash or boost.
			UpdateBooster(isFlash||isBoosting?zombie.booster/2:zombie.booster);
		}
		AddFuel(zombie.fuel);
		
		DriveManager.Instance.ZombieHit(zombie);
	}
	/// <summary>
	/// Caps the gauge at maxBooster. With auto boosting on, a full gauge starts a boost right away
	/// and skips the gauge UI update.
	/// </summary>
	public void UpdateBooster(float boost)
	{
		currentBooster+=boost;
		if(currentBooster >= maxBooster)
		{
			currentBooster = maxBooster;
			if(isAutoBoosting)
			{
				StartBoosting();
				return;
			}
		}

		carInsideUI.UpdateBooster(currentBooster,maxBooster);
	}
	
	public bool isFlash=false;
	/// <summary>
	/// Stores the combo bonus and scales the current top speed by it: defaultMaxSpeed 100 with 0.2
	/// gives 120, and a boost uses boostingMaxSpeed instead.
	/// </summary>
	public void SetComboState(float percent) 
	{
		comboIncreasePercent=percent;
		
		maxSpeed = isFlash || isBoosting?boostingMaxSpeed+boostingMaxSpeed*percent : defaultMaxSpeed+defaultMaxSpeed * percent;
	}
	/// <summary>
	/// Starts a full boost without spending the gauge; the item path uses it.
	/// </summary>
	public void EnforceBoosting(){
		DriveManager.Instance.boosterCount ++;
		motionBlur.enabled = true;
		motionBlur.blurAmount=motionBlurAmount;
		isBoosting = true;
		isNotControlHandle=false;
		accel = constAccel;
		
		CancelInvoke("EndBoosting");
		Invoke("EndBoosting",boostingTime);
		maxSpeed = boostingMaxSpeed+boostingMaxSpeed*comboIncreasePercent;

		carInsideUI.boosterBtnSet(BoosterState.NONE);
		carInsideUI.BoostingEffect();
		DriveManager.Instance.Boosting();
		HOTween.To(engineAudioSource,1f,new TweenParms().Prop("pitch",2.0f));		
	}
	/// <summary>
	/// A gauge below max triggers a flash if it holds at least a third or DriveManager allows a
	/// flash anyway. A full gauge triggers a full boost.
	/// </summary>
	public void StartBoosting()
	{
		if(currentBooster < maxBooster)
		{
			if(currentBooster >= maxBooster/3) {
				Flash();
			}else if( DriveManager.Instance.isAvailableFlash == true ){
				Flash();
			}
		}
		else if(currentBooster >= maxBooster)
		{
			Boost();
		}

	}
	/// <summary>
	/// Spends a third of the gauge, never below zero, and runs for flashBoostingTime rather than
	/// boostingTime.
	/// </summary>
	private void Flash()
	{
		DriveManager.Instance.flashCount ++;
		motionBlur.enabled = true;
		motionBlur.blurAmount=motionBlurAmount;
		isFlash = true;
		currentBooster-=maxBooster/3;
		if(currentBooster < 0)
		{
			currentBooster = 0;
		}
		isNotControlHandle=false;
		accel = constAccel;
		
		CancelInvoke("EndBoosting");
		Invoke("EndBoosting",flashBoostingTime);
		maxSpeed = boostingMaxSpeed+boostingMaxSpeed*comboIncreasePercent;

		carInsideUI.BoostingEffect();
		carInsideUI.UpdateBooster(currentBooster,maxBooster);

		DriveManager.Instance.FlashBoosting(DriveManager.Instance.isAvailableFlash==false);
		HOTween.To(engineAudioSource,1f,new TweenParms().Prop("pitch",2.0f));

	}
	/// <summary>
	/// Empties the whole gauge and runs for boostingTime; a later boost or flash restarts the end
	/// timer.
	/// </summary>
	private void Boost()
	{
		DriveManager.Instance.boosterCount ++;
		motionBlur.enabled = true;
		motionBlur.blurAmount=motionBlurAmount;
		isBoosting = true;
		isNotControlHandle=false;
		accel = constAccel;
		
		CancelInvoke("EndBoosting");
		Invoke("EndBoosting",boostingTime);
		maxSpeed = boostingMaxSpeed+boostingMaxSpeed*comboIncreasePercent;
		
		currentBooster = 0;

		carInsideUI.Boosting();
		carInsideUI.BoostingEffect();
		DriveManager.Instance.Boosting();
		
		HOTween.To(engineAudioSource,1f,new TweenParms().Prop("pitch",2.0f));
	}
	public void UpdateWaypoint(string waypoint,bool isToFinish){
		carInsideUI.UpdateWaypoint(waypoint,isToFinish);
	}
	
	public void StopBoosting()
	{
			CancelInvoke("EndBoosting");
			EndBoosting();
	}
	/// <summary>
	/// Clears both the flash and boost flags, restores the combo-scaled normal top speed, and fades
	/// pitch and blur back over one second. Blur is disabled only after its fade completes.
	/// </summary>
	private void EndBoosting()
	{
		DriveManager.Instance.EndBoosting();
		maxSpeed = defaultMaxSpeed+defaultMaxSpeed*comboIncreasePercent;
		isBoosting = false;
		isFlash=false;
		
		carInsideUI.FinishBoosting();
		
		HOTween.To(engineAudioSource,1f,new TweenParms().Prop("pitch",1.0f));

		HOTween.To(motionBlur,1f,new TweenParms().Prop("blurAmount",0.0f).OnComplete(delegate {
			motionBlur.enabled = false;
		}));

	}
	private void ActuallyEndBoosting(){
	}
	/// <summary>
	/// Restores accel after delay seconds through a named Invoke.
	/// </summary>
	public void ReturnConstAccel(float delay)
	{
		Invoke("returnConstAccel",delay);
	}
	private void returnConstAccel()
	{
		accel = constAccel;
	}
}
