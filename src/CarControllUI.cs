/*
 * Runs the in-race HUD for a Car. Each frame, Update reads the car's speed, distance, fuel and the
 * bomb cooldown to refresh labels and fill bars, and turns held pad buttons into steering calls.
 * SetControl picks one of three button sets (tilting, left pad, right pad) and copies its sprites
 * and sprite names into private fields. boosterBtnSet, BlingBooster, BlingBombBtn, Reset and the
 * wiper handlers all use those fields, so SetControl must run before any of them. Booster state
 * passes through UpdateBooster, Boosting and FinishBoosting, and isBoostingReady gates a
 * self-repeating alpha blink. Pickup and combo popups reuse two objects: their running HOTween
 * tweens are completed and killed before a new scale bounce and fade chain starts.
 */
using UnityEngine;
using Holoville.HOTween;
using JsonFx.Json;
using Holoville.HOTween.Core;
using System.Collections.Generic;

public class CarControllUI : MonoBehaviour {

	public Car car;
	public UILabel resultLabel;
	public UISprite boosterGaugeArrow;
	public float arrowStartPosX = -54.6f;
	public float arrowMoveGap = 14f;
	public float arrowMoveTime = 1f;
	public float velocityRate = 200f;
	public UILabel velocityLabel;
	public UILabel timerLabel;
	public UISprite hpBar;
	
	public EaseType easeType = EaseType.Linear;
	public float tweenTime;

	public UISprite boosterBarCover;
	public UISprite boosterBar;
	public UISprite topBoosterSprite;
	public UISprite wayIcon;
	public UILabel wayLabel;
	public UISprite hpIcon;
	public UISprite boosterIcon;

	public UISprite timeIcon;
	public UILabel getTimeLabel;
	
	public Color timerLabelGetColor;
	public float timerLabelGetSize;

	public float getEffectTime;

	public float missionObjectDefaultPosX;

	public UISprite btnUpSprite;

	public float boostingBlingTime = 1f;

	public GameObject btnBoosterObj;
	public GameObject btnWiperObj;
	public GameObject btnBombObj;
	public GameObject btnLeftObj;
	public GameObject btnRightObj;

	public UISprite[] effectIcons;

	public GameObject controlTilting;

	public GameObject controlTouchLeft;
	public GameObject controlTouchRight;

	public UISprite btnBoosterSpriteTouchLeft;
	public UISprite btnWiperSpriteTouchLeft;
	public UISprite btnBombSpriteTouchLeft;

	public UISprite btnBoosterSpriteTouchRight;
	public UISprite btnWiperSpriteTouchRight;
	public UISprite btnBombSpriteTouchRight;

	public UISprite btnBoosterSpriteTilting;
	public UISprite btnWiperSpriteTilting;
	public UISprite btnBombSpriteTilting;

	private UISprite btnBoosterSprite;
	private UISprite btnWiperSprite;
	private UISprite btnBombSprite;

	private string wiperSpriteNameDisable;
	private string wiperSpriteNameEnable;
	private string boosterSpriteNameNone;
	private string boosterSpriteNameShort;
	private string boosterSpriteNameLong;

	public UILabel milageDistanceLabel;

	public UILabel myBestLabel;
	public UILabel wayPointDistanceLabel;


	public UISprite fuelSprite;
	private bool isWarningOn;
	public UISprite warningFrameSprite;



	private bool isTilting;

	public GameObject comboObj;
	public GameObject itemGetObj;
	public UILabel itemGetLabel;
	public UISprite itemGetSprite;
	
	private bool isHpIconTween = false;
	private bool isBoosterIconTween = false;

	private bool isBoostingReady;
	public UISprite boosterEffectSprite;
	public EaseType boostingEase;
	public float boostingEffectInitTime = 0.5f;
	public float boostingEffectDuration = 0.5f;

	public CarSpeedLineManager speedEffect;

	/// <summary>
	/// A null or empty sprite name hides the slot; any other name shows it with that sprite.
	/// iconNum must be a valid index into effectIcons.
	/// </summary>
	public void UpdateEffectIcon(int iconNum, string sprite) {
		effectIcons[iconNum].gameObject.SetActive(!string.IsNullOrEmpty(sprite));
		effectIcons[iconNum].spriteName = sprite;
	}

	public void SetControl(ControlType control) {
		// Update reads isTilting to choose between accelerometer steering and pad steering.
		isTilting = control == ControlType.TILTING;

		controlTilting.SetActive(control == ControlType.TILTING);
		controlTouchLeft.SetActive(control == ControlType.PAD_LEFT);
		controlTouchRight.SetActive(control == ControlType.PAD_RIGHT);


		switch(control) {
		case ControlType.TILTING:

			btnBoosterSprite = btnBoosterSpriteTilting;
			btnWiperSprite = btnWiperSpriteTilting;
			btnBombSprite = btnBombSpriteTilting;

			wiperSpriteNameDisable = "btn_tilting_wiper_1";
			wiperSpriteNameEnable = "btn_tilting_wiper_2";
			boosterSpriteNameNone = "btn_tilting_booster_1";
			boosterSpriteNameShort = "btn_tilting_booster_2";
			boosterSpriteNameLong = "btn_tilting_booster_3";
			break;
		case ControlType.PAD_LEFT:
			btnBoosterSprite = btnBoosterSpriteTouchLeft;
			btnWiperSprite = btnWiperSpriteTouchLeft;
			btnBombSprite = btnBombSpriteTouchLeft;

			wiperSpriteNameDisable = "btn_wiper_1";
			wiperSpriteNameEnable = "btn_wiper_2";
			boosterSpriteNameNone = "btn_booster_1";
			boosterSpriteNameShort = "btn_booster_2";
			boosterSpriteNameLong = "btn_booster_3";

			break;
		case ControlType.PAD_RIGHT:
			btnBoosterSprite = btnBoosterSpriteTouchRight;
			btnWiperSprite = btnWiperSpriteTouchRight;
			btnBombSprite = btnBombSpriteTouchRight;

			wiperSpriteNameDisable = "btn_wiper_1";
			wiperSpriteNameEnable = "btn_wiper_2";
			boosterSpriteNameNone = "btn_booster_1";
			boosterSpriteNameShort = "btn_booster_2";
			boosterSpriteNameLong = "btn_booster_3";

			break;
		}

		// The public button objects are overwritten with the chosen set's objects, so EnableButton
		// and the booster collider toggle act on the visible set only.
		btnBoosterObj = btnBoosterSprite.gameObject;
		btnWiperObj = btnWiperSprite.gameObject;
		btnBombObj = btnBombSprite.gameObject;


		btnWiperSprite.spriteName = car.isAutoWiper ? wiperSpriteNameEnable:wiperSpriteNameDisable;

		// While the car is boosting or flashing, the button shows NONE. Otherwise the gauge picks
		// the state: with maxBooster 90, below 30 gives NONE, 30 up to 89.99 gives SHORT, and 90
		// or more gives LONG.
		if(car.isBoosting || car.isFlash) {
			boosterBtnSet(BoosterState.NONE);
		} else {
			if (car.currentBooster < car.maxBooster/3f) {
				boosterBtnSet(BoosterState.NONE);
				
			} else if (car.currentBooster >= car.maxBooster) {
				boosterBtnSet(BoosterState.LONG);
				
			} else {
				boosterBtnSet(BoosterState.SHORT);
			}

			// The blink chain starts only once per full gauge; isBoostingReady stops a second
			// chain from stacking on the first.
			if(!isBoostingReady && car.currentBooster >= car.maxBooster) {
				isBoostingReady = true;
				BlingBooster();
			}
		}

		// Before the drive starts, the button is forced to SHORT. BlingBooster then blinks only if
		// isBoostingReady is already set; otherwise it just resets the alpha to 1.
		if(!DriveManager.Instance.isStartDrive) {
			boosterBtnSet(BoosterState.SHORT);
			BlingBooster();
		}

		// The fill is restored from the accumulated bombTime, so switching controls mid-run keeps
		// the cooldown progress on the new button.
		btnBombSprite.fillAmount = bombTime / GameManager.Instance.bombCoolTime;
	}

	private void EnableButton() {
		btnBoosterObj.SetActive(true);
		btnWiperObj.SetActive(true);
		btnBombObj.SetActive(true);

		btnBombObj.GetComponent<UIButtonScale>().enabled = true;
		btnBoosterObj.GetComponent<UIButtonScale>().enabled = true;
		btnWiperObj.GetComponent<UIButtonScale>().enabled = true;
	}

	void Start() {
		// BoosterGaugeMove has an empty body, so this call has no effect.
		BoosterGaugeMove();

		if(resultLabel) {
			resultLabel.gameObject.SetActive(false);
		}

		myBestLabel.text = GameManager.Instance.GetTextKey("game_best");
	}

	public void SetResult(string result) {
		// The label is shown on the first result and stays active afterwards.
		if(!resultLabel.gameObject.activeSelf) {
			resultLabel.gameObject.SetActive(true);
		}

		resultLabel.text = result;
	}

	public void BoosterGaugeMove() {
		
		
	}
	
	private void SetWarning(bool warning) {
		// Update calls this every frame. The early return means the blink chain and sprite swap
		// only happen when the warning actually changes; otherwise a new tween would start each
		// frame.
		if(isWarningOn == warning) {
			return;
		}
		isWarningOn = warning;
		if(isWarningOn) {
			warningFrameSprite.gameObject.SetActive(true);
			warningFrameSprite.alpha = 0f;

			BlingWarningFrame();

			fuelSprite.spriteName = "bar_fuel_2";
		} else {
			warningFrameSprite.gameObject.SetActive(false);

			fuelSprite.spriteName = "bar_fuel";

			// Killing every tween on the frame also drops the pending OnComplete, which ends the
			// BlingWarningFrame loop.
			List<Tweener> list = HOTween.GetTweenersByTarget(warningFrameSprite, true);
			for(int i=0; i<list.Count; i++) {
				list[i].Kill();
			}

			warningFrameSprite.alpha = 0f;
		}
	}

	private void BlingWarningFrame() {

		// The alpha toggles between 0 and 1 every 0.5 s, and the alarm plays at each fade-in
		// start, so once per 1 s cycle. SetWarning sets alpha to 0 first so the first step plays
		// the sound.
		if(warningFrameSprite.alpha == 0f) {
			GameManager.Instance.Play("game_time_alarm");
		}
		HOTween.To(warningFrameSprite, 0.5f, new TweenParms().Prop("alpha", warningFrameSprite.alpha == 1f ?0f:1f).OnComplete(BlingWarningFrame));

	}

	private bool isBombReady = false;
	private float bombTime = 0f;
	/// <summary>
	/// The blink repeats while isBombReady is set. After it is cleared, the next completion lands
	/// here, resets the alpha to 1 and stops the chain.
	/// </summary>
	private void BlingBombBtn() {
		if(!isBombReady) {
			btnBombSprite.alpha = 1f;
			return;
		}
		HOTween.To(btnBombSprite, 0.5f, new TweenParms().Prop("alpha", btnBombSprite.alpha == 1f ?0f:1f).OnComplete(BlingBombBtn));
	}

	/// <summary>
	/// Clears the cooldown so Update starts filling the bomb button from zero again.
	/// </summary>
	public void Reset() {
		isBombReady = false;
		bombTime = 0f;


		btnBombSprite.fillAmount = 0f;
	}

	void Update() {
		// bombTime grows only while driving. With bombCoolTime 10, 5 s of driving gives a fill of
		// 0.5. At 10 s or more the fill is clamped to 1, the bomb becomes ready and the blink
		// starts. This block is then skipped until OnBombClick clears isBombReady.
		if(btnBombSprite != null && !isBombReady) {
			if(DriveManager.Instance.isDriving) {
				bombTime += Time.deltaTime;
			}
			btnBombSprite.fillAmount = bombTime / GameManager.Instance.bombCoolTime;
			if(btnBombSprite.fillAmount >= 1.0f) {
				btnBombSprite.fillAmount = 1.0f;

				isBombReady = true;
				
				BlingBombBtn();
			}
		}

		// The speed is scaled by 360 and truncated, so a speed of 0.5 shows "180Km/h".
		int velocity = (int)(car.speed * 360);
		velocityLabel.text = velocity + "Km/h";

		// The distance shown is the car's local z, rounded up to whole metres.
		milageDistanceLabel.text = Mathf.CeilToInt(car.transform.localPosition.z).ToString() + " m";

		// Once the car passes the record, the best label is hidden and the new-best text is set.
		// The activeSelf check makes this swap happen once per crossing, not every frame.
		if(car.transform.localPosition.z > DriveManager.Instance.myRecordDistance) {
			if(myBestLabel.gameObject.activeSelf) {
				myBestLabel.gameObject.SetActive(false);
				wayPointDistanceLabel.text = GameManager.Instance.GetTextKey("game_new_best");
			}
		} else {
			if(!myBestLabel.gameObject.activeSelf) {
				myBestLabel.gameObject.SetActive(true);
			}
			// Below the record, the remaining distance is rounded up. For example, a record of
			// 1200 and z of 1150.2 shows "50 M".
			wayPointDistanceLabel.text = Mathf.CeilToInt(DriveManager.Instance.myRecordDistance - car.transform.localPosition.z).ToString() + " M";
		}

		fuelSprite.fillAmount = car.currentFuel / car.maxFuel;

		// The warning is on only for fuel in (0, 5]; at exactly 0 it switches off.
		if(car.currentFuel <= 5f && car.currentFuel > 0f) {
			SetWarning(true);
		} else {
			SetWarning(false);

		}

		if(isTilting && DriveManager.Instance.isDriving) {
			car.TiltingHandling(Input.acceleration.x);
		}
		// Pad steering: a held pad turns the wheel to its side, and with none held it straightens.
		if(!isTilting && DriveManager.Instance.isDriving) {
			// Left is checked first, but the press handlers clear the other flag, so both are
			// never set together.
			if(isLeftPress) {
				car.HandlingLeft();
			} else if(isRightPress) {
				car.HandlingRight();
			} else {
				car.HandlingRelease();
			}
		}

	}
	
	public void GetTime(float time) {
		
		// The time is shown with two decimals, so 3 becomes "+3.00".
		GetEffectShow("icon_item_time", "+" + string.Format("{0:0.00}", time));
		
		
	}


	/// <summary>
	/// percent is a fraction, so 0.25 shows "+25%". Tweens are reset first, so a quick second combo
	/// restarts at half scale and full alpha instead of competing with the old fade.
	/// </summary>
	public void GetCombo(float percent) {

		GameManager.Instance.Play("game_combo_effect");
		resetTween(comboObj);

		gameObjSetAlpha(comboObj, 1f);

		comboObj.SetActive(true);
		// The text is written to a child object named "label".
		comboObj.transform.FindChild("label").GetComponent<UILabel>().text = "+" + Mathf.RoundToInt(percent*100f).ToString() + "%";

		comboObj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

		HOTween.To(comboObj.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce).OnComplete(comboInitComplete));


	}


	/// <summary>
	/// The type check is exact, so only plain UILabels get their effect colour faded. Every widget
	/// keeps its RGB and only the alpha changes.
	/// </summary>
	private void gameObjSetAlpha(GameObject obj, float alphaVal) {
		UIWidget[] widgets = obj.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets) {
			if(widget.GetType() == typeof(UILabel)) {
				UILabel label = (UILabel)widget;
				Color color = label.color;
				Color effectColor = label.effectColor;

				label.color = new Color(color.r, color.g, color.b, alphaVal);
				label.effectColor = new Color(effectColor.r, effectColor.g, effectColor.b, alphaVal);

			} else {
				Color color = widget.color;
				widget.color = new Color(color.r, color.g, color.b, alphaVal);
			}
		}
	}

	/// <summary>
	/// Fades the popup over 2 s. Labels keep their RGB, but every other widget is tinted to white
	/// as it fades to zero alpha.
	/// </summary>
	private void comboInitComplete() {


		UIWidget[] widgets = comboObj.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets) {
			if(widget.GetType() == typeof(UILabel)) {
				UILabel label = (UILabel)widget;
				Color color = label.color;
				Color effectColor = label.effectColor;
				HOTween.To(label, 2f, new TweenParms().Prop("color", new Color(color.r, color.g, color.b, 0f)).Prop("effectColor", new Color(effectColor.r, effectColor.g, effectColor.b, 0f)));

			} else {
				HOTween.To(widget, 2f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)));
			}
		}
	}

	
	public void GetCoin() {
		
		GetEffectShow("icon_item_coin", "+1");
		
		
	}

	/// <summary>
	/// One popup is shared by the time, coin, fuel and booster pickups, so each call cuts off the
	/// previous one. It restarts from the origin at half scale, bounces to full size, then rises
	/// and fades.
	/// </summary>
	private void GetEffectShow(string spriteIcon, string text) {


		resetTween(itemGetObj);

		itemGetObj.transform.localPosition = Vector3.zero;
		itemGetLabel.text = text;
		itemGetSprite.spriteName = spriteIcon;
		// The sprite is resized to its new image before its width is used to place it.
		itemGetSprite.MakePixelPerfect();

		Vector3 iconPos = itemGetSprite.transform.localPosition;
		// The icon's centre sits half its own width to the left of the label's left drawing edge,
		// so it lines up with the text, however long the text is.
		itemGetSprite.transform.localPosition = new Vector3(itemGetLabel.drawingDimensions.x - itemGetSprite.width/2f, iconPos.y, iconPos.z);

		gameObjSetAlpha(itemGetObj, 1f);

		itemGetObj.SetActive(true);
		itemGetObj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);

		HOTween.To(itemGetObj.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBounce).OnComplete(itemGetInitComplete));

	}

	private void itemGetInitComplete() {


		

		// Over 2 s the popup rises to y 200 while every widget fades out.
		HOTween.To(itemGetObj.transform, 2f, new TweenParms().Prop("localPosition", new Vector3(0f, 200f, 0f)));

		UIWidget[] widgets = itemGetObj.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in widgets) {
			if(widget.GetType() == typeof(UILabel)) {
			UILabel label = (UILabel)widget;
				Color color = label.color;
			Color effectColor = label.effectColor;
			HOTween.To(label, 2f, new TweenParms().Prop("color", new Color(color.r, color.g, color.b, 0f)).Prop("effectColor", new Color(effectColor.r, effectColor.g, effectColor.b, 0f)));

			} else {
				HOTween.To(widget, 2f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)));
			}
		}

	}

	/// <summary>
	/// Calling Complete before Kill snaps each tween to its end values. This covers the transform
	/// and every child widget, so a cut-off popup does not stay half-scaled or half-faded before
	/// the caller resets it.
	/// </summary>
	private void resetTween(GameObject go) {

		List<Tweener> list = HOTween.GetTweenersByTarget(go.transform, true);
		foreach(Tweener tween in list) {
			tween.Complete();
			tween.Kill();
		}
		list = null;

		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();

		foreach(UIWidget widget in widgets) {
			if(widget.GetType() == typeof(UILabel)) {
				UILabel label = (UILabel)widget;
				list = HOTween.GetTweenersByTarget(label, true);
				foreach(Tweener tween in list) {
					tween.Complete();
					tween.Kill();
				}
				list = null;
			} else {

				list = HOTween.GetTweenersByTarget(widget, true);
				foreach(Tweener tween in list) {
					tween.Complete();
					tween.Kill();
				}
				list = null;
			}

		}


	}

	public void SetActiveFalse() {
		timeIcon.gameObject.SetActive(false);
		getTimeLabel.gameObject.SetActive(false);
	}

	public void CancelTimeAlarm() {
		// Cancels by method name any pending Invoke of playAlarm on this component.
		CancelInvoke("playAlarm");
	}

	private void completeHpIconTween() {
		isHpIconTween = false;
	}

	private void completeBoosterIconTween() {
		isBoosterIconTween = false;
	}

	public void UpdateHP(float current, float max) {
		// The fill is the ratio of current to max HP; for example, 30 of 120 gives 0.25.
		hpBar.fillAmount = current / max;
	}

	public void IconEffectGetHP(float amount) {

		// The popup always shows. The shake starts only if none is running, and the completion
		// callback clears the flag for the next pickup.
		GetEffectShow("icon_item_fuel", "+" + Mathf.RoundToInt(amount).ToString() + "%");
		if(isHpIconTween) {
			return;
		}
		isHpIconTween = true;
		// The true flag makes the shake amount relative to the icon's current scale.
		HOTween.Shake(hpIcon.transform, getEffectTime, new TweenParms().Prop("localScale", hpIcon.transform.localScale, true).OnComplete(completeHpIconTween), 1f, 1f);
	}


	public void IconEffectGetBooster() {
		GetEffectShow("icon_item_booster", "+1");
		if(isBoosterIconTween) {
			return;
		}
		isBoosterIconTween = true;
		HOTween.Shake(boosterIcon.transform, getEffectTime, new TweenParms().Prop("localScale", boosterIcon.transform.localScale, true).OnComplete(completeBoosterIconTween), 1f, 1f);
	}


	public void UpdateBooster(float current, float max) {

		// While boosting, updates are ignored so the drain tween from Boosting is not overwritten.
		if(car.isBoosting) {
			return;
		}

		GameManager.Instance.RemoveTweenObject(boosterBarCover);

		// RemoveTweenObject runs before the new fill tween to the current/max ratio starts.
		HOTween.To(boosterBarCover, tweenTime, new TweenParms().Prop("fillAmount", current / max).Ease(easeType));


		// These are the same thresholds as SetControl: below one third gives NONE, full gives
		// LONG, anything else gives SHORT.
		if (current < max/3f) {
			boosterBtnSet(BoosterState.NONE);
		
		} else if (current >= max) {
			boosterBtnSet(BoosterState.LONG);

		} else {
			boosterBtnSet(BoosterState.SHORT);
		}

		if(!isBoostingReady && current >= max) {
			isBoostingReady = true;
			BlingBooster();
		}
	}

	/// <summary>
	/// The NONE state clears isBoostingReady, which ends the blink. The cover then drains linearly
	/// to zero over car.boostingTime.
	/// </summary>
	public void Boosting() {
		boosterBtnSet(BoosterState.NONE);
		HOTween.To(boosterBarCover, car.boostingTime, new TweenParms().Prop("fillAmount", 0f).Ease(EaseType.Linear));


	}

	/// <summary>
	/// The flash runs in two steps: first the alpha goes to 0.5, then boostingEffectInitComplete
	/// scales it to 11x and hides it. The speed-line manager also gets a burst of extra lines.
	/// </summary>
	public void BoostingEffect() {
		boosterEffectSprite.transform.localScale = Vector3.one;
		boosterEffectSprite.alpha = 0f;
		boosterEffectSprite.gameObject.SetActive(true);
		HOTween.To(boosterEffectSprite, boostingEffectInitTime, new TweenParms().Prop("alpha",0.5f).OnComplete(boostingEffectInitComplete));

		speedEffect.ResetInvoke();
	}

	private void boostingEffectInitComplete() {
		HOTween.To(boosterEffectSprite.transform, boostingEffectDuration, new TweenParms().Prop("localScale",new Vector3(11f, 11f, 1f)).Ease(boostingEase).OnComplete(hideBoostingSprite));
	}

	private void hideBoostingSprite() {
		boosterEffectSprite.gameObject.SetActive(false);
	}

	public void FinishBoosting() {
		// The ready flag is cleared first so a gauge that is still full can restart the blink.
		// UpdateBooster only does this if car.isBoosting is already false.
		isBoostingReady = false;
		UpdateBooster(car.currentBooster, car.maxBooster);
	}

	public void boosterBtnSet(BoosterState state) {


		GameManager.DebugLog("boosterBtnSet!!   " + state);

		switch(state) {
		case BoosterState.NONE:
			// The NONE state disables the button's collider so it cannot be pressed, and clears
			// the ready flag. SHORT and LONG re-enable the collider but leave the flag alone.
			isBoostingReady = false;

			btnBoosterSprite.spriteName = boosterSpriteNameNone;
			btnBoosterSprite.MakePixelPerfect();
			topBoosterSprite.spriteName = "icon_booster_43x42";
			topBoosterSprite.MakePixelPerfect();

			btnBoosterObj.GetComponent<BoxCollider>().enabled = false;
			break;
		case BoosterState.SHORT:
			btnBoosterSprite.spriteName = boosterSpriteNameShort;
			btnBoosterSprite.MakePixelPerfect();
			topBoosterSprite.spriteName = "icon_booster_43x42";
			topBoosterSprite.MakePixelPerfect();

			btnBoosterObj.GetComponent<BoxCollider>().enabled = true;
			break;
		case BoosterState.LONG:
			btnBoosterSprite.spriteName = boosterSpriteNameLong;
			btnBoosterSprite.MakePixelPerfect();
			// Only the LONG state swaps the top booster icon to its long variant.
			topBoosterSprite.spriteName = "icon_long_booster_43x42";
			topBoosterSprite.MakePixelPerfect();
			
			btnBoosterObj.GetComponent<BoxCollider>().enabled = true;
			break;
		}
	}

	public void BlingBooster() {
		if(!isBoostingReady) {
			btnBoosterSprite.alpha = 1f;
			return;
		}
		// The alpha toggles every boostingBlingTime seconds and the chain reschedules itself. Once
		// isBoostingReady is cleared, the next completion resets the alpha to 1 and stops.
		HOTween.To(btnBoosterSprite, boostingBlingTime, new TweenParms().Prop("alpha", btnBoosterSprite.alpha == 0 ?1f:0f).OnComplete(BlingBooster));
	}

	public void UpdateWaypoint(string waypointStr, bool isToFinish) {

	}

	public void OnLeftPress() {
		// A press sets its own side and clears the other; a release clears only its own side.
		isLeftPress = true;
		isRightPress = false;
	}
	public void OnLeftRelease() {
		isLeftPress = false;
	}

	public void OnRightPress() {
		isRightPress = true;
		isLeftPress = false;
	}
	public void OnRightRelease() {
		isRightPress = false;
	}

	private bool isRightPress = false;
	private bool isLeftPress = false;

	public void OnBombClick() {
		// Presses before the cooldown ends are ignored. A drop sets bombTime to 0 and clears
		// isBombReady, so Update refills the button from empty.
		if(!isBombReady) {
			return;
		}
		car.BombDrop();
		isBombReady = false;

		bombTime = 0f;

		GameManager.Instance.RemoveTweenObject(btnBombSprite);
	}

	public void OnWiperClick() {
		// A broken window blocks the toggle. Otherwise the auto-wiper flag flips, the sprite
		// follows it, and the window is cleaned straight away.
		if(car.windowState == CarWindowState.BROKEN) {
			return;
		}

		car.isAutoWiper = !car.isAutoWiper;

		btnWiperSprite.spriteName = car.isAutoWiper ? wiperSpriteNameEnable:wiperSpriteNameDisable;

		DriveManager.Instance.CleaningWindow();

	}

	public void OnWiperSet(bool isOn) {
		// Changes only the button sprite; car.isAutoWiper is left as it is.
		btnWiperSprite.spriteName = isOn ? wiperSpriteNameEnable:wiperSpriteNameDisable;
	}

	public void OnBoosterClick() {
		car.StartBoosting();
	}

	public void OnPauseClick() {
		DriveManager.Instance.Pause();
	}

	public CustomCharAni charRunOutAni;

	public void SetResultChar(ResultChar result) {
		Debug.Log("SetResultChar!!!   result = " + result);
	}
}
