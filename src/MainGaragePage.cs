/*
 * Fills the garage panel for one car: its name, four stat bars tweened to the car's base values,
 * four upgrade preview bars with level labels, cost labels and enabled or disabled upgrade
 * buttons, and three timed car item icons. SetData stores the car and picks one of three layouts:
 * owned and upgradeable, owned without upgrade costs, or not owned. The four upgrade handlers
 * reread the stored car and the player's level table before asking GameManager to upgrade.
 * CheckCarItemRemain and EngineStartEffect each reschedule themselves with Invoke: one as a
 * once-per-second item countdown, the other as an alternating fade on the start button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class MainGaragePage : MonoBehaviour {

	CarData thisData;
	public EaseType easeType;

	/// <summary>
	/// Each item icon swaps between its enabled and disabled sprite name depending on whether that
	/// item is active.
	/// </summary>
	const string wiperSpriteEnable = "btn_Wiper-2";
	const string wiperSpriteDisable = "btn_Wiper";
	const string lightSpriteEnable = "btn_wheel_2";
	const string lightSpriteDisable = "btn_wheel";
	const string bumperSpriteEnable = "btn_bumper_2";
	const string bumperSpriteDisable = "btn_bumper";

	public UILabel nameLabel;

	public UISprite statBar1;
	public UISprite statBar2;
	public UISprite statBar3;
	public UISprite statBar4;

	public UISprite upgradeBar1;
	public UISprite upgradeBar2;
	public UISprite upgradeBar3;
	public UISprite upgradeBar4;

	public UILabel statNameLabel1;
	public UILabel statNameLabel2;
	public UILabel statNameLabel3;
	public UILabel statNameLabel4;

	public UILabel statLevelLabel1;
	public UILabel statLevelLabel2;
	public UILabel statLevelLabel3;
	public UILabel statLevelLabel4;

	public GameObject btnUpgrade1;
	public GameObject btnUpgrade2;
	public GameObject btnUpgrade3;
	public GameObject btnUpgrade4;

	public GameObject btnUpgradeDisable1;
	public GameObject btnUpgradeDisable2;
	public GameObject btnUpgradeDisable3;
	public GameObject btnUpgradeDisable4;

	public UILabel upgradeCostLabel1;
	public UILabel upgradeCostLabel2;
	public UILabel upgradeCostLabel3;
	public UILabel upgradeCostLabel4;

	public UISprite wiperSprite;
	public UISprite lightSprite;
	public UISprite bumperSprite;

	public UILabel wiperRemainLabel;
	public UILabel lightRemainLabel;
	public UILabel bumperRemainLabel;

	/// <summary>
	/// Lowest fill any gauge shows, so a stat at its minimum still shows a sliver of bar.
	/// </summary>
	public float guageMinFill = 0.1f;
	public float tweenTime = 0.2f;

	public UITexture bgTexture;
	public GameObject specialIcon;

	public UISprite btnStartSprite;
	public UISprite btnStartSprite2;

	void Start () {
	
	}

	/// <summary>
	/// Clears every owned car item, saves, and reinitialises MainManager so the screens are rebuilt
	/// without items.
	/// </summary>
	public void TestResetCarItem(){
		GameManager.Instance.playerData.hasItem.Clear();
		GameManager.Instance.SavePlayerData();
		MainManager.Instance.init();
	}

	public void SetText(){
		statNameLabel1.text = GameManager.Instance.GetTextKey("state_hp");
		statNameLabel2.text = GameManager.Instance.GetTextKey("state_boost_time");
		statNameLabel3.text = GameManager.Instance.GetTextKey("state_accel");
		statNameLabel4.text = GameManager.Instance.GetTextKey("state_max_speed");
		// Labels are set before the item check, which then starts its own countdown if any item is
		// active.
		CheckCarItemRemain();
	}

	public void CheckCarItemRemain(){
		// Cancelling first means calls from SetText and from its own Invoke never leave two
		// countdowns running.
		CancelInvoke("CheckCarItemRemain");
		bool remain = false;
		if(GameManager.Instance.CheckCarItemEnable(CarItemType.WIPER)){
			wiperSprite.spriteName = wiperSpriteEnable;
			wiperRemainLabel.gameObject.SetActive(true);
			// The remaining time is cast to int before GetHourString formats it.
			wiperRemainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarItemRemainTime(CarItemType.WIPER));
			remain = true;
		}else{
			wiperRemainLabel.gameObject.SetActive(false);
			wiperSprite.spriteName = wiperSpriteDisable;
		}

		if(GameManager.Instance.CheckCarItemEnable(CarItemType.LIGHT)){
			lightSprite.spriteName = lightSpriteEnable;
			lightRemainLabel.gameObject.SetActive(true); 
			lightRemainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarItemRemainTime(CarItemType.LIGHT));
			remain = true;
		}else{
			lightRemainLabel.gameObject.SetActive(false);
			lightSprite.spriteName = lightSpriteDisable;
		}

		if(GameManager.Instance.CheckCarItemEnable(CarItemType.BUMPER)){
			bumperSprite.spriteName = bumperSpriteEnable;
			bumperRemainLabel.gameObject.SetActive(true);
			bumperRemainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarItemRemainTime(CarItemType.BUMPER));
			remain = true;
		}else{
			bumperRemainLabel.gameObject.SetActive(false);
			bumperSprite.spriteName = bumperSpriteDisable;
		}

		// Reschedules only while at least one item is active; once all have expired, the icons
		// stay on their disabled sprites and polling stops.
		if(remain)
			Invoke("CheckCarItemRemain",1f);
	}

	public void ClickCarItem(){
		UIManager.Instance.OpenShop(ShopItemType.CAR_ITEM);
	}

	/// <summary>
	/// Maps a 0 to 1 ratio onto guageMinFill to 1; with the default 0.1, a ratio of 0.5 gives 0.1 +
	/// 0.9 * 0.5 = 0.55. Ratios outside 0 to 1 are not clamped.
	/// </summary>
	float CalculateGuage(float guage){
		return guageMinFill + (1-guageMinFill) * guage;
	}

	void SetUpgradeData(UISprite upgradeSprite, UILabel upgradeLabel, int level,float current, float upgrade, float min, float max,GameObject btnEnable,GameObject btnDisable, UILabel costLabel, UpgradeCarType upgradeType,GameObject upgradeBar){
		// The preview shows the current stat plus one upgrade step as a share of the min to max
		// range: current 80, upgrade 10, min 50 and max 150 give 0.4, so the fill is 0.1 + 0.9 *
		// 0.4 = 0.46. At max level the fill is zero.
		upgradeSprite.fillAmount = level < GameManager.Instance.carUpgradeMaxLevel ?CalculateGuage((current + upgrade - min)/(max-min)) : 0f;
		upgradeLabel.text = level < GameManager.Instance.carUpgradeMaxLevel ? "Lv."+level.ToString():"MAX";

		if(level < GameManager.Instance.carUpgradeMaxLevel){
			btnEnable.SetActive(true);
			btnDisable.SetActive(false);
			// GameManager computes the cost from the upgrade type, the car's cost list and the
			// current level, shown with digit grouping.
			costLabel.text = string.Format("{0:n0}",GameManager.Instance.GetUpgradeCost(upgradeType,thisData.upgradeCost,level));
		}else{
			// At max level the preview bar object is hidden and only the disabled button shows.
			upgradeBar.SetActive(false);
			btnEnable.SetActive(false);
			btnDisable.SetActive(true);
		}
	}

	/// <summary>
	/// Puts one stat row into its maxed state regardless of level: empty preview, MAX label, only
	/// the disabled button.
	/// </summary>
	void SetUpgradeMax(UISprite upgradeSprite, UILabel upgradeLabel,GameObject btnEnable,GameObject btnDisable,GameObject upgradeBar){
		upgradeSprite.fillAmount = 0f;
		upgradeLabel.text ="MAX";
		upgradeBar.SetActive(false);
		btnEnable.SetActive(false);
		btnDisable.SetActive(true);
	}

	public void SetBg(Texture2D texture){
		bgTexture.mainTexture = texture;
	}

	void SetSpecialIcon(){
		
	}

	/// <summary>
	/// Null data is still stored, so the upgrade handlers return early afterwards. A car with a
	/// null or empty upgradeCost is shown with the special icon and every stat at MAX.
	/// </summary>
	public void SetData(CarData data){
		thisData = data;
		if(data == null)
			return;
		nameLabel.text = data.carName;

		if(data.own){
			if(data.upgradeCost == null || data.upgradeCost.Count == 0){
				specialIcon.SetActive(true);
				// Places the special icon to the right of the name, half the label's width plus 10
				// units from the label's position, at the same height and depth.
				specialIcon.transform.localPosition = new Vector3(nameLabel.transform.localPosition.x + (nameLabel.width/2f) + 10f,nameLabel.transform.localPosition.y,nameLabel.transform.localPosition.z);
				SetUpgradeMax(upgradeBar1, statLevelLabel1,btnUpgrade1,btnUpgradeDisable1,upgradeBar1.gameObject);
				SetUpgradeMax(upgradeBar2, statLevelLabel2,btnUpgrade2,btnUpgradeDisable2,upgradeBar2.gameObject);
				SetUpgradeMax(upgradeBar3, statLevelLabel3,btnUpgrade3,btnUpgradeDisable3,upgradeBar3.gameObject);
				SetUpgradeMax(upgradeBar4, statLevelLabel4,btnUpgrade4,btnUpgradeDisable4,upgradeBar4.gameObject);
			}else{
				specialIcon.SetActive(false);
				// Levels are keyed by car id as a string, then by the upgrade type's enum name; an
				// owned upgradeable car with no carLevel entry makes the dictionary indexer throw
				// here.
				Dictionary<string, int> levelData = GameManager.Instance.playerData.carLevel[data.carId.ToString()];
				// Each stat row pairs the car's base value with its per-level step and the global
				// min and max for that stat.
				SetUpgradeData(upgradeBar1, statLevelLabel1,levelData[UpgradeCarType.HP.ToString()], data.hp, data.upgradeHp, GameManager.Instance.settingMinHP, GameManager.Instance.settingMaxHP,btnUpgrade1,btnUpgradeDisable1,upgradeCostLabel1,UpgradeCarType.HP,upgradeBar1.gameObject);
				SetUpgradeData(upgradeBar2, statLevelLabel2,levelData[UpgradeCarType.BOOSTER.ToString()], data.boostingTime, data.upgradeBoostingTime, GameManager.Instance.settingMinBooster, GameManager.Instance.settingMaxBooster,btnUpgrade2,btnUpgradeDisable2,upgradeCostLabel2,UpgradeCarType.BOOSTER,upgradeBar2.gameObject);
				SetUpgradeData(upgradeBar3, statLevelLabel3,levelData[UpgradeCarType.ACCEL.ToString()], data.accel, data.upgradeSpeed, GameManager.Instance.settingMinAccel, GameManager.Instance.settingMaxAccel,btnUpgrade3,btnUpgradeDisable3,upgradeCostLabel3,UpgradeCarType.ACCEL,upgradeBar3.gameObject);
				SetUpgradeData(upgradeBar4, statLevelLabel4,levelData[UpgradeCarType.SPEED.ToString()], data.maxSpeed, data.upgradeMaxSpeed, GameManager.Instance.settingMinSpeed, GameManager.Instance.settingMaxSpeed,btnUpgrade4,btnUpgradeDisable4,upgradeCostLabel4,UpgradeCarType.SPEED,upgradeBar4.gameObject);
			}
		}else{
			// Cars that are not owned never show active upgrade buttons; an upgradeable one then
			// shows level 1.
			SetUpgradeMax(upgradeBar1, statLevelLabel1,btnUpgrade1,btnUpgradeDisable1,upgradeBar1.gameObject);
			SetUpgradeMax(upgradeBar2, statLevelLabel2,btnUpgrade2,btnUpgradeDisable2,upgradeBar2.gameObject);
			SetUpgradeMax(upgradeBar3, statLevelLabel3,btnUpgrade3,btnUpgradeDisable3,upgradeBar3.gameObject);
			SetUpgradeMax(upgradeBar4, statLevelLabel4,btnUpgrade4,btnUpgradeDisable4,upgradeBar4.gameObject);
			if(data.upgradeCost == null || data.upgradeCost.Count == 0){
				specialIcon.SetActive(true);
				specialIcon.transform.localPosition = new Vector3(nameLabel.transform.localPosition.x + (nameLabel.width/2f) + 10f,nameLabel.transform.localPosition.y,nameLabel.transform.localPosition.z);
			}else{
				specialIcon.SetActive(false);
				statLevelLabel1.text = "Lv.1";
				statLevelLabel2.text = "Lv.1";
				statLevelLabel3.text = "Lv.1";
				statLevelLabel4.text = "Lv.1";
			}
		}

		// This overrides the hiding done above: owned cars get all four preview bars active again,
		// with zero fill where a stat is maxed, while unowned cars keep them hidden.
		upgradeBar1.gameObject.SetActive(data.own);
		upgradeBar2.gameObject.SetActive(data.own);
		upgradeBar3.gameObject.SetActive(data.own);
		upgradeBar4.gameObject.SetActive(data.own);
		// Base bars tween from their current fill, so switching cars animates between values; hp
		// 100 with min 50 and max 150 gives a ratio of 0.5 and tweens to 0.55.
		HOTween.To(statBar1,tweenTime, new TweenParms().Prop("fillAmount",CalculateGuage((data.hp-GameManager.Instance.settingMinHP)/(GameManager.Instance.settingMaxHP - GameManager.Instance.settingMinHP))).Ease(easeType));
		HOTween.To(statBar2,tweenTime, new TweenParms().Prop("fillAmount",CalculateGuage((data.boostingTime-GameManager.Instance.settingMinBooster)/(GameManager.Instance.settingMaxBooster - GameManager.Instance.settingMinBooster))).Ease(easeType));
		HOTween.To(statBar3,tweenTime, new TweenParms().Prop("fillAmount",CalculateGuage((data.accel-GameManager.Instance.settingMinAccel)/(GameManager.Instance.settingMaxAccel - GameManager.Instance.settingMinAccel))).Ease(easeType));
		HOTween.To(statBar4,tweenTime, new TweenParms().Prop("fillAmount",CalculateGuage((data.maxSpeed-GameManager.Instance.settingMinSpeed)/(GameManager.Instance.settingMaxSpeed - GameManager.Instance.settingMinSpeed))).Ease(easeType));
	}

	public void OnBuyClick(){
		// Passes the stored car as it stands, which is null if SetData was last called with null.
		MainManager.Instance.BuyCar(thisData);
	}

	public void OnUpgrade1(){
		// Returns without upgrading when no car is stored, the car has no level entry, or HP is
		// already at carUpgradeMaxLevel, checked in that order.
		if(thisData == null)
			return;
		if(!GameManager.Instance.playerData.carLevel.ContainsKey(thisData.carId.ToString()))
			return;
		if(GameManager.Instance.playerData.carLevel[thisData.carId.ToString()][UpgradeCarType.HP.ToString()] >= GameManager.Instance.carUpgradeMaxLevel)
			return;
		GameManager.Instance.UpgradeCar(thisData, UpgradeCarType.HP);
	}

	public void OnUpgrade2(){
		// Same guards as OnUpgrade1, applied to the booster level.
		if(thisData == null)
			return;
		if(!GameManager.Instance.playerData.carLevel.ContainsKey(thisData.carId.ToString()))
			return;
		if(GameManager.Instance.playerData.carLevel[thisData.carId.ToString()][UpgradeCarType.BOOSTER.ToString()] >= GameManager.Instance.carUpgradeMaxLevel)
			return;
		GameManager.Instance.UpgradeCar(thisData, UpgradeCarType.BOOSTER);
	}

	public void OnUpgrade3(){
		// Same guards as OnUpgrade1, applied to the acceleration level.
		if(thisData == null)
			return;
		if(!GameManager.Instance.playerData.carLevel.ContainsKey(thisData.carId.ToString()))
			return;
		if(GameManager.Instance.playerData.carLevel[thisData.carId.ToString()][UpgradeCarType.ACCEL.ToString()] >= GameManager.Instance.carUpgradeMaxLevel)
			return;
		GameManager.Instance.UpgradeCar(thisData, UpgradeCarType.ACCEL);
	}

	public void OnUpgrade4(){
		// Same guards as OnUpgrade1, applied to the max speed level.
		if(thisData == null)
			return;
		if(!GameManager.Instance.playerData.carLevel.ContainsKey(thisData.carId.ToString()))
			return;
		if(GameManager.Instance.playerData.carLevel[thisData.carId.ToString()][UpgradeCarType.SPEED.ToString()] >= GameManager.Instance.carUpgradeMaxLevel)
			return;
		GameManager.Instance.UpgradeCar(thisData, UpgradeCarType.SPEED);
	}

	/// <summary>
	/// Counts fade steps; reaching MainManager's engineEffectTotalcount ends the sequence.
	/// </summary>
	int engineStartEffectCount = 0;

	public void EngineStart(){
		// Cancelling the pending step and resetting the counter make a repeated press restart the
		// sequence instead of running two at once.
		CancelInvoke("EngineStartEffect");
		engineStartEffectCount = 0;
		EngineStartEffect();
	}

	void EngineStartEffect(){
		// Final step: shows the third sprite and returns without scheduling another, so the chain
		// stops here.
		if(engineStartEffectCount == MainManager.Instance.engineEffectTotalcount){
			btnStartSprite.spriteName = "btn_start_225x224_3";
			btnStartSprite.MakePixelPerfect();
			engineStartEffectCount++;
			return;
		}
		btnStartSprite.spriteName = "btn_start_225x224_2";
		btnStartSprite2.gameObject.SetActive(true);
		// Even steps fade the overlay in and odd steps fade it out, each over engineEffectTime;
		// with a total of 4, steps 0 to 3 go in, out, in, out before the final sprite.
		HOTween.To(btnStartSprite2,MainManager.Instance.engineEffectTime, new TweenParms().Prop("alpha",engineStartEffectCount % 2 == 0 ? 1f:0).Ease(engineStartEffectCount % 2 == 0 ? EaseType.EaseOutCirc:EaseType.EaseInCirc));
		btnStartSprite.MakePixelPerfect();
		engineStartEffectCount++;
		// The next step is scheduled after one tween length, so each fade ends as the next begins.
		Invoke("EngineStartEffect",MainManager.Instance.engineEffectTime);
		
	}
	
}
