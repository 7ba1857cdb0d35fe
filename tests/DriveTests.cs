/*
 * xUnit tests of the driving run, played through the Play helper. Play.Run starts a level, and
 * Play.Do feeds timed commands such as waits, taps on a named class and method, tilts and keys.
 * Play.Screen gives the screen as text, where popups show as "[popup name]" and labels as "name:
 * text". Every test begins at the main menu through Play.ToMain, directly or by way of ToDrive,
 * then reads and sets state through the DriveManager and GameManager singletons and the car.
 * ClearRoad switches off the colliders of what the level placed, and Ahead puts a chosen pooled
 * object in the car's lane, so hits come from the test's own objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The driving run (issue 7), started from the main menu as a player does.
public class DriveTests {
	static DriveManager dm => DriveManager.Instance;
	static Car car => DriveManager.Instance.CarObj;
	static GameManager gm => GameManager.Instance;
	/// <summary>
	/// z is how far the car has come along the road and x is its sideways place, both as local
	/// positions; the screen and the records show z rounded up.
	/// </summary>
	static float z => car.transform.localPosition.z;
	static float x => car.transform.localPosition.x;

	// A HUNT run in city 1, the road ahead cleared, so the first seconds of driving hit nothing by chance.
	static void ToDrive(bool returning = true) {
		Play.ToMain();
		// With returning false the run starts as a first run, which
		// FirstRunShowsTheControlChoiceThenTheTutorialThenTheCount needs to see the control choice
		// and the tutorial.
		Play.Run("Hunt1", returning);
		// The three seconds let the level load and place its first objects, so ClearRoad has them
		// to switch off.
		Play.Do("wait 3");
		ClearRoad();
	}

	static void Driving() {
		ToDrive();
		// These four seconds and ToDrive's three make seven, which covers the load and the count;
		// tests that call Play.Run themselves also wait 7.
		Play.Do("wait 4");
		Assert.True(dm.isDriving);
	}

	// Takes what the level put on the road out of play, so only a test's own objects are hit.
	static void ClearRoad() {
		foreach (ObjectManager m in new ObjectManager[] { dm.obstacleManager, dm.zombieManager }) {
			// The objects stay pooled and listed in enableList with only their colliders off.
			// Objects the level places later are not touched, so Wait repeats this every second.
			foreach (Obstacle o in m.enableList.Values.SelectMany(l => l)) o.GetComponent<Collider>().enabled = false;
		}
	}

	static void Wait(int seconds) {
		for (int i = 0; i < seconds; i++) {
			ClearRoad();
			Play.Do("wait 1");
		}
	}

	// A pooled object of the level's kind, placed on the car's lane dist metres ahead of a cleared road.
	static T Ahead<T>(string name, float dist = 1.6f) where T : Obstacle {
		ClearRoad();
		// Names starting with "zombie" go to the zombie pool; all others, obstacles and items
		// alike, go to the obstacle pool.
		ObjectManager m = name.StartsWith("zombie") ? dm.zombieManager : dm.obstacleManager;
		// The object is set at the car's own x, dist metres ahead of z. The default 1.6 m is hit
		// within the tenth of a second the tests then wait, and 200 m keeps the object out of
		// reach for tests that call CarHit themselves.
		m.CreateObject(new LevelObjectData { x = x, y = z + dist, objName = name });
		// The object just made is taken to be the last entry in its name's list.
		return (T)m.enableList[name].Last();
	}

	/// <summary>
	/// Each hit leaves one CarWindowObject as a blood mark; the hit test sees it gone after 1.6 s.
	/// </summary>
	static int Blood() => Object.FindObjectsOfType<CarWindowObject>().Length;

	[Fact]
	public void StartingAHuntRunUsesAKeyCountsDownAndDrives() {
		Play.ToMain();
		PlayerPrefs.SetInt("SettingControl", 0);
		Play.Do("tap MainCityPage ClickModeHunt1");
		// A best of 300 m makes toBest equal to 300 minus the distance driven.
		gm.UpdatePlayerRecord(RankingType.DISTANCE, 300);
		Play.Do("tap MainManager OnEngineStart");
		Assert.Contains("[popup start_item]", Play.Screen());
		Play.Do("tap PopupStartItem OnStart");
		// Starting the run costs one key; the retry test sees a second key go, leaving 48.
		Assert.Equal(49, gm.playerData.key);
		Play.Do("wait 4");
		Assert.Equal(CustomLevel.DRIVE, gm.currentLevel);
		ClearRoad();
		Assert.False(dm.isDriving);
		Assert.Matches("count_[123]", dm.countSprite.spriteName);
		Play.Do("wait 3");
		Assert.True(dm.isDriving);
		Assert.True(car.speed > 0f);
		string screen = Play.Screen();
		Assert.DoesNotContain("[popup", screen);
		// Speed is shown as car.speed times 360, cut to an integer, so a speed of 0.1 shows
		// 36Km/h.
		Assert.Contains("speed: " + (int)(car.speed * 360) + "Km/h", screen);
		// Distance is z rounded up: z 12.3 shows 13 m, and toBest is 300 - 12.3 = 287.7, rounded
		// up to 288 M.
		Assert.Contains("distance: " + Mathf.CeilToInt(z) + " m", screen);
		Assert.Contains("best: BEST", screen);
		Assert.Contains("toBest: " + Mathf.CeilToInt(300 - z) + " M", screen);
	}

	[Fact]
	public void TiltAndPadsSteerAcrossTheRoadWithinItsEdges() {
		Driving();
		Play.Do("tilt -0.5");
		Wait(2);
		// Two seconds of left tilt take the car to an x between -4 and -1.5; three seconds of
		// right tilt bring it as far the other way.
		Assert.InRange(x, -4f, -1.5f);
		Play.Do("tilt 0.5");
		Wait(3);
		Assert.InRange(x, 1.5f, 4f);
		// Tapping onControlRight in the pause popup leaves the game on PAD_LEFT. A held pad keeps
		// the wheel within 10% of its limit, and on release it eases back to within a tenth of the
		// limit.
		Play.Do("tilt 0", "tap CarControllUI OnPauseClick", "wait 0.2", "tap PopupPause onControlRight", "tap PopupPause onResume");
		Assert.Equal(ControlType.PAD_LEFT, gm.controlType);
		Play.Do("tap CarControllUI OnLeftPress");
		Wait(3);
		Assert.InRange(car.handle, -car.handlingLimit, -0.9f * car.handlingLimit);
		Assert.InRange(x, -4f, -1.5f);
		Play.Do("tap CarControllUI OnLeftRelease");
		Wait(4);
		Assert.InRange(car.handle, -0.1f * car.handlingLimit, 0f);
		Play.Do("tap CarControllUI OnRightPress");
		Wait(3);
		Assert.InRange(x, 1.5f, 4f);
	}

	[Fact]
	public void HitsKillChargeBloodComboSlowDamageAndPickUp() {
		Driving();
		float booster = car.currentBooster;
		Zombie fat = Ahead<Zombie>("zombie_fat");
		Play.Do("wait 0.1");
		Assert.True(fat.isCarHit);
		Assert.Equal(1, dm.zombieCount[1]);
		// Each zombie hit adds that zombie's booster value to the gauge, checked to three
		// decimals.
		Assert.Equal(booster + fat.booster, car.currentBooster, 3);
		Assert.Equal(1, Blood());
		Play.Do("wait 1.6");
		Assert.Equal(0, Blood());
		for (int i = 0; i < 10; i++) {
			Ahead<Zombie>("zombie_cop");
			Play.Do("wait 0.1");
		}
		// One fat zombie and ten cops make 11 kills in a row, one past the 10 needed for the first
		// 1% of top speed.
		Assert.Equal(11, dm.zombieCount[1]);
		Assert.Equal(car.defaultMaxSpeed * 1.01f, car.maxSpeed, 5);
		Assert.Contains("label: +1%", Play.Screen());

		float speed = car.speed, hp = car.GetCurrentHP();
		Obstacle barricade = Ahead<Obstacle>("obstacle_barricade");
		Play.Do("wait 0.1");
		Assert.True(barricade.isCarHit);
		Assert.True(car.speed < speed);
		// A barricade costs 0.1 HP, slows the car and ends the combo, which puts top speed back to
		// the default.
		Assert.Equal(hp - 0.1f, car.GetCurrentHP(), 3);
		Assert.Equal(car.defaultMaxSpeed, car.maxSpeed);
		Assert.Equal(1, dm.obstacleCount[1]);
		ClearRoad();
		// At x 3.9 on a cleared road the car meets only the road's edge. Within 0.3 s that edge
		// hit is counted, slows the car and leaves it between x 2.8 and 3.
		dm.SetCarPos(new Vector2(3.9f, z));
		speed = car.speed;
		Play.Do("wait 0.3");
		Assert.Equal(1, dm.obstacleCount[7]);
		Assert.True(car.speed < speed);
		Assert.InRange(x, 2.8f, 3f);

		car.currentFuel = 10f;
		RoadItem fuel = Ahead<RoadItem>("item_hp");
		Play.Do("wait 0.1");
		// itemAmount is a percent of maxFuel. With maxFuel 100 and itemAmount 20, the tank goes
		// from 10 to between 29.5 and 30; the half unit allows for fuel burnt meanwhile.
		Assert.InRange(car.currentFuel, 9.5f + car.maxFuel * fuel.itemAmount / 100f, 10f + car.maxFuel * fuel.itemAmount / 100f);
		Ahead<RoadItem>("item_coin");
		Play.Do("wait 0.1");
		Assert.Equal(1, dm.getCoin);
		Ahead<RoadItem>("item_booster");
		Play.Do("wait 0.1");
		Assert.True(car.isBoosting);
		Ahead<Zombie>("zombie_nurse", 14f);
		Play.Do("wait 0.3");
		Assert.Contains(Object.FindObjectsOfType<CarWindowObject>(), w => w.bloodPackSprite != null);
	}

	[Fact]
	public void BoosterFlashesOrBoostsBombClearsAheadWiperToggles() {
		Driving();
		ClearRoad();
		// Half a gauge gives a flash and leaves a sixth of maxBooster; a full gauge gives a boost
		// and empties it.
		car.SetBooster(0.5f);
		Play.Do("tap CarControllUI OnBoosterClick");
		Assert.True(car.isFlash);
		Assert.Equal(1, dm.flashCount);
		Assert.Equal(car.maxBooster / 6f, car.currentBooster, 2);
		Play.Do("wait 1.2");
		Assert.False(car.isFlash);
		ClearRoad();
		car.SetBooster(1f);
		Play.Do("tap CarControllUI OnBoosterClick");
		Assert.True(car.isBoosting);
		Assert.Equal(1, dm.boosterCount);
		Assert.Equal(0f, car.currentBooster);

		Play.Do("tap CarControllUI OnBombClick", "wait 0.5");
		Assert.Equal(0.3f, dm.dayLight1.intensity, 2);
		Wait(4);
		// At speed*20 + 22 m, the zombie is set far enough ahead that a hit within the next half
		// second comes from the bomb.
		Zombie zombie = Ahead<Zombie>("zombie_fat", car.speed * 20f + 22f);
		Play.Do("tap CarControllUI OnBombClick", "wait 0.5");
		Assert.True(zombie.isCarHit);
		Assert.False(zombie.GetComponent<Collider>().enabled);
		Assert.True(dm.zombieCount[1] >= 1);
		Assert.Equal(1.5f, dm.dayLight1.intensity);

		Assert.True(car.isAutoWiper);
		Play.Do("tap CarControllUI OnWiperClick");
		Assert.False(car.isAutoWiper);
		Play.Do("tap CarControllUI OnWiperClick");
		Assert.True(car.isAutoWiper);
	}

	[Fact]
	public void OutOfFuelTheCarStopsAndTheResultCreditsAndStores() {
		Driving();
		ClearRoad();
		Ahead<Zombie>("zombie_fat");
		Play.Do("wait 0.1");
		Ahead<RoadItem>("item_coin");
		Play.Do("wait 0.1");
		long coin = gm.playerData.coin;
		GPAchievement kills = SA_Singleton<GooglePlayManager>.instance.GetAchievement("ach_zombie_500");
		int steps = kills.currentSteps;
		// With 0.1 fuel the car stands within a second and the run ends; the result popup follows
		// within two more seconds.
		car.currentFuel = 0.1f;
		Play.Do("wait 1");
		Assert.Equal(0f, car.speed);
		Assert.False(dm.isDriving);
		Play.Do("wait 2");
		int run = Mathf.CeilToInt(z);
		Assert.Contains("[popup result]", Play.Screen());
		// The coin picked up above is credited, the distance record is z rounded up, and the one
		// fat zombie counts once toward the kill record and ach_zombie_500.
		Assert.Equal(coin + 1, gm.playerData.coin);
		Assert.Equal(run, gm.GetPlayerRecord(GameMode.HUNT, 1, RankingType.DISTANCE));
		Assert.Equal(1, gm.GetPlayerRecord(GameMode.HUNT, 1, RankingType.ZOMBIE_KILL));
		Assert.Equal(steps + 1, kills.currentSteps);
		// Six more seconds let the result's figures finish counting up; distance is shown with
		// thousands separators, as in 1,234m.
		Play.Do("wait 6");
		string screen = Play.Screen();
		Assert.Contains("distanceLabel: " + run.ToString("n0") + "m /", screen);
		Assert.Contains("killLabel: 1 /", screen);
		Assert.Contains("coinNumLabel: 1", screen);
		Play.Do("tap PopupResult OnMainBtn", "wait 3");
		Assert.Equal(CustomLevel.MAIN, gm.currentLevel);
	}

	// Driven straight on the shipped level data, with nothing set by hand, the tank empties on its own and the run ends.
	[Fact]
	public void AStraightRunEndsWhenTheFuelRunsOut() {
		Play.ToMain();
		Play.Run("Hunt1");
		// The test waits up to 60 times 10 s, 600 s in all, for the tank to empty by itself.
		for (int i = 0; i < 60 && !Play.Screen().Contains("[popup result]"); i++) Play.Do("wait 10");
		Assert.Contains("[popup result]", Play.Screen());
		Assert.Equal(Mathf.CeilToInt(z), gm.GetPlayerRecord(GameMode.HUNT, 1, RankingType.DISTANCE));
	}

	[Fact]
	public void DailyOffersOneResumeThenSubmitsTheNewBest() {
		using var server = Play.Server();
		Play.ToMain();
		Play.Run("Daily");
		Play.Do("wait 7");
		Assert.Equal(GameMode.DAILY, gm.currentMode);
		car.currentFuel = 0.1f;
		Play.Do("wait 3.5");
		Assert.Contains("[popup resume]", Play.Screen());
		long coin = gm.playerData.coin;
		Play.Do("tap PopupResume OnYes");
		// Saying yes costs 5 coins, refills the tank to half and starts a boost. The next empty
		// tank goes straight to the result, so only one resume is offered.
		Assert.Equal(coin - 5, gm.playerData.coin);
		Assert.True(dm.isDriving);
		Assert.True(car.isBoosting);
		Assert.InRange(car.currentFuel, car.maxFuel / 2f - 0.1f, car.maxFuel / 2f + 0.1f);
		car.currentFuel = 0.1f;
		Play.Do("wait 3.5");
		Assert.Contains("[popup result]", Play.Screen());
		long best = SA_Singleton<GooglePlayManager>.instance.scores["lb_daily_distance"].Values.Max();
		// The submitted daily score is the distance rounded up times 10000, so 123.4 m gives
		// 1,240,000.
		Assert.Equal(Mathf.CeilToInt(z) * 10000L, best);
	}

	[Fact]
	public void PauseStopsTheRunThenResumeRetryAndGarage() {
		Driving();
		Play.Do("tap CarControllUI OnPauseClick");
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("[popup pause]", Play.Screen());
		float at = z;
		Play.Do("wait 1");
		// With timeScale at 0, a game second moves nothing, so z stays where it was.
		Assert.Equal(at, z);
		Play.Do("tap PopupPause onResume");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("[popup", Play.Screen());
		Play.Do("key escape");
		Assert.True(dm.isPause);
		Play.Do("key escape");
		Assert.False(dm.isPause);
		// Escape opens and closes the pause like the button does, and an app pause followed by a
		// resume also leaves the pause popup up.
		Play.Do("pause", "resume");
		Assert.Contains("[popup pause]", Play.Screen());
		Zombie left = Ahead<Zombie>("zombie_fat", 60f);
		float leftAt = left.transform.localPosition.z;
		Play.Do("tap PopupPause onRetry");
		// Retry spends another key (49 after the start, 48 now) and puts the car back at z 0,
		// waiting for a new count.
		Assert.Equal(48, gm.playerData.key);
		Assert.Equal(0f, z);
		Assert.False(dm.isDriving);
		Play.Do("wait 4");
		// After the restart there is still one bg_1 clone and two left backgrounds, and the zombie
		// set 60 m ahead is not left where it was.
		Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("bg_1(Clone)"));
		Assert.False(left.gameObject.activeSelf && left.transform.localPosition.z == leftAt);
		Assert.Equal(2, dm.bgLeftManager.Count);
		Assert.True(dm.isDriving);
		Play.Do("tap CarControllUI OnPauseClick", "tap PopupPause onGarrage", "wait 3");
		Assert.Equal(CustomLevel.MAIN, gm.currentLevel);
		// Leaving for the garage puts timeScale back to 1, although the pause had set it to 0.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void FirstRunShowsTheControlChoiceThenTheTutorialThenTheCount() {
		ToDrive(false);
		Assert.Contains("[popup tutorial_control]", Play.Screen());
		// The first tap only picks the pad and saves nothing; the second confirms PAD_LEFT and
		// shows the left touch area.
		Play.Do("tap PopupTutorialControl OnPadLeftClick");
		Assert.False(PlayerPrefs.HasKey("SettingControl"));
		Play.Do("tap PopupTutorialControl OnPadLeftClick");
		Assert.Equal(ControlType.PAD_LEFT, gm.controlType);
		Assert.True(dm.controllUI.controlTouchLeft.activeSelf);
		Assert.Contains("btnLabel: NEXT", Play.Screen());
		PopupTutorial tutorial = Object.FindObjectOfType<PopupTutorial>();
		Assert.Equal("image_pad", tutorial.contents.spriteName);
		Play.Do("tap PopupTutorial onNextOk");
		Assert.Equal("image_key_pad", tutorial.contents.spriteName);
		Assert.Contains("btnLabel: OK", Play.Screen());
		Play.Do("wait 2");
		// While the tutorial is up the count stays hidden; once it is closed, driving begins
		// within four seconds.
		Assert.False(dm.countSprite.gameObject.activeSelf);
		Play.Do("tap PopupTutorial onNextOk");
		Assert.DoesNotContain("[popup", Play.Screen());
		Play.Do("wait 4");
		Assert.True(dm.isDriving);
	}

	[Fact]
	public void LowGearsPullHarderAboveTopSpeedTheCarSlowsAndBrakesStopIt() {
		Driving();
		ClearRoad();
		car.speed = 0f;
		Assert.Equal(1, car.GetCurrentGear());
		car.speed = 0.1f;
		// Gear follows speed: 0 is first gear and 0.1 is already third.
		Assert.Equal(3, car.GetCurrentGear());
		car.speed = 0.01f;
		Play.Do("wait 0.1");
		float low = car.speed - 0.01f;
		car.speed = 0.17f;
		Play.Do("wait 0.1");
		float high = car.speed - 0.17f;
		// Over 0.1 s a low gear adds accel*100*0.1 to speed (0.01 for an accel of 0.001), while a
		// high gear at 0.17 adds a fifth of that.
		Assert.Equal(car.accel * 100f * 0.1f, low, 3);
		Assert.Equal(low / 5f, high, 3);
		car.speed = 0.3f;
		Play.Do("wait 0.1");
		Assert.True(car.speed < 0.3f);
		car.currentFuel = 0f;
		car.speed = 0.1f;
		Play.Do("wait 0.1");
		// Above top speed the car loses speed, and with no fuel it brakes by breaking*100 per
		// second.
		Assert.Equal(0.1f - car.breaking * 100f * 0.1f, car.speed, 3);
	}

	[Fact]
	public void FuelBurnsByTheCityRateButNotWhileFlashingAndWarnsWhenLow() {
		Driving();
		ClearRoad();
		car.currentFuel = 50f;
		Play.Do("wait 1");
		// City 1's reduce_time is the fuel burnt per second of driving.
		Assert.Equal(50f - gm.cityList[1].reduce_time, car.currentFuel, 1);
		car.SetBooster(0.5f);
		Play.Do("tap CarControllUI OnBoosterClick");
		float fuel = car.currentFuel;
		Play.Do("wait 0.5");
		Assert.Equal(fuel, car.currentFuel);
		car.currentFuel = 5f;
		Play.Do("wait 0.1");
		// At 5 fuel the warning frame shows and the fuel bar takes its second sprite.
		Assert.True(dm.controllUI.warningFrameSprite.gameObject.activeSelf);
		Assert.Equal("bar_fuel_2", dm.controllUI.fuelSprite.spriteName);
	}

	[Fact]
	public void EveryTenthZombieInARowAddsAPercentAndAnObstacleEndsTheCombo() {
		Driving();
		UISprite comboIcon = dm.controllUI.effectIcons[1];
		for (int i = 1; i <= 21; i++) {
			dm.Combo(true, car.transform.position);
			// Kills 1–10 add nothing, kills 11–20 add 1% and the 21st adds 2%; the combo icon
			// shows from the 11th kill.
			float bonus = i > 20 ? 0.02f : i > 10 ? 0.01f : 0f;
			Assert.Equal(car.defaultMaxSpeed * (1f + bonus), car.maxSpeed, 5);
			Assert.Equal(i > 10, comboIcon.gameObject.activeSelf);
		}
		Assert.Equal("icon_effect_combo", comboIcon.spriteName);
		// An obstacle (false) ends the combo, and a fresh run of 11 kills again gives only 1%.
		dm.Combo(false, car.transform.position);
		Assert.Equal(car.defaultMaxSpeed, car.maxSpeed);
		Assert.False(comboIcon.gameObject.activeSelf);
		for (int i = 1; i <= 11; i++) dm.Combo(true, car.transform.position);
		Assert.Equal(car.defaultMaxSpeed * 1.01f, car.maxSpeed, 5);
	}

	[Fact]
	public void ObstacleDamageFollowsItsTypeAndBoostingIgnoresIt() {
		Driving();
		ClearRoad();
		(string name, float hp)[] hits = { ("obstacle_corn", 0.95f), ("obstacle_drum1", 0.85f), ("obstacle_drum2", 0.68f), ("obstacle_crash_car1", 0.48f) };
		foreach ((string name, float hp) in hits) {
			Ahead<Obstacle>(name, 200f).CarHit(car);
			Assert.Equal(hp, car.GetCurrentHP(), 3);
			Assert.Equal(hp, dm.controllUI.hpBar.fillAmount, 3);
		}
		// A hit stalls accel at 0, and the default car's 0.001 returns within 1.1 s.
		Assert.Equal(0f, car.accel);
		Play.Do("wait 1.1");
		Assert.Equal(0.001f, car.accel);
		float fuel = car.currentFuel;
		Ahead<Obstacle>("obstacle_crash_car2", 200f).CarHit(car);
		// crash_car2 takes 40% of what is left, 0.48 to 0.288, plus 3 fuel; while boosting, a
		// barricade costs no HP.
		Assert.Equal(0.48f * 0.6f, car.GetCurrentHP(), 3);
		Assert.Equal(fuel - 3f, car.currentFuel, 3);
		car.SetBooster(1f);
		Play.Do("tap CarControllUI OnBoosterClick");
		Ahead<Obstacle>("obstacle_barricade", 200f).CarHit(car);
		Assert.Equal(0.48f * 0.6f, car.GetCurrentHP(), 3);
	}

	// The car's own figures: its acceleration comes back after an obstacle's stall, and damage to exactly zero breaks it.
	[Fact]
	public void TheCarsOwnAccelComesBackAfterAStallAndDamageToZeroBreaksIt() {
		Play.ToMain();
		gm.playerData.hasCar.Add(3);
		gm.UpdateCarList();
		// Car 3 is bought and chosen before the run, so the stall must give back car 3's accel
		// rather than the default car's.
		gm.currentCar = gm.carList[3];
		Play.Run("Hunt1");
		Play.Do("wait 7");
		Assert.True(dm.isDriving);
		Ahead<Obstacle>("obstacle_crash_car1", 200f).CarHit(car);
		Assert.Equal(0f, car.accel);
		Play.Do("wait 1.1");
		Assert.Equal(gm.carList[3].accel, car.accel);
		car.SetHP(0.05f);
		// 0.05 HP less the corn's 0.05 is exactly 0, which breaks the windows and adds a
		// boom_effect child.
		Ahead<Obstacle>("obstacle_corn", 200f).CarHit(car);
		Assert.Equal(0f, dm.controllUI.hpBar.fillAmount);
		Assert.Equal(CarWindowState.BROKEN, car.windowState);
		Assert.NotNull(car.transform.FindChild("boom_effect"));
	}

	[Fact]
	public void GaugeGatesFlashAndBoostAndFillsFromZombies() {
		ToDrive();
		// The test waits up to 6 s, in tenths, until a flash is allowed; that flash empties the
		// gauge.
		for (int i = 0; i < 60 && !dm.isAvailableFlash; i++) Play.Do("wait 0.1");
		Play.Do("tap CarControllUI OnBoosterClick");
		Assert.Equal(1, dm.flashCount);
		Assert.Equal(0f, car.currentBooster);
		Play.Do("wait 1.2");
		car.SetBooster(0.3f);
		Play.Do("tap CarControllUI OnBoosterClick");
		// At 0.3 of the gauge a tap gives no flash and the button keeps sprite 1; a cop's hit adds
		// its booster and switches it to sprite 2.
		Assert.False(car.isFlash);
		Assert.Equal("btn_tilting_booster_1", dm.controllUI.btnBoosterSpriteTilting.spriteName);
		Zombie cop = Ahead<Zombie>("zombie_cop", 200f);
		cop.CarHit(car);
		Assert.Equal(0.3f * car.maxBooster + cop.booster, car.currentBooster, 3);
		Assert.Equal("btn_tilting_booster_2", dm.controllUI.btnBoosterSpriteTilting.spriteName);
		// After this tap the next cop hit adds only half its booster value.
		Play.Do("tap CarControllUI OnBoosterClick");
		float gauge = car.currentBooster;
		Ahead<Zombie>("zombie_cop", 200f).CarHit(car);
		Assert.Equal(gauge + cop.booster / 2f, car.currentBooster, 3);
		Play.Do("wait 1.2");
		car.isAutoBoosting = true;
		// With auto boosting on, a full gauge starts a boost without a tap.
		car.UpdateBooster(car.maxBooster);
		Assert.True(car.isBoosting);
	}

	[Fact]
	public void RoadPiecesAndPassedObjectsAreRecycledAheadOfTheCar() {
		Driving();
		Wait(3);
		RoadObject[] roads = dm.roadsParent.GetComponentsInChildren<RoadObject>();
		// There are sightRange road pieces, all lying from one roadSize behind the car to
		// sightRange pieces ahead. An object still in a pool is either hit or no more than 1 m
		// behind.
		Assert.Equal(dm.sightRange, roads.Length);
		Assert.All(roads, r => Assert.InRange(r.transform.localPosition.z, z - dm.roadSize, z + dm.roadSize * dm.sightRange));
		foreach (ObjectManager m in new ObjectManager[] { dm.obstacleManager, dm.zombieManager }) {
			Assert.All(m.enableList.Values.SelectMany(l => l), o => Assert.True(o.isCarHit || o.transform.localPosition.z >= z - 1f));
		}
	}

	[Fact]
	public void ResultCountsRunUpToTheRunsFiguresAlongTheBar() {
		Driving();
		gm.UpdatePlayerRecord(RankingType.DISTANCE, 1000);
		car.currentFuel = 0.1f;
		for (int i = 0; i < 50 && Object.FindObjectOfType<PopupResult>() == null; i++) Play.Do("wait 0.1");
		int run = Mathf.CeilToInt(z);
		Play.Do("wait 0.5");
		// The label reads like "1,234m / ...", so the text before the first m is taken with its
		// commas removed.
		int shown = int.Parse(Object.FindObjectOfType<PopupResult>().distanceLabel.text.Split('m')[0].Replace(",", ""));
		// Half a second after the popup appears, the shown distance is 40–60% of the run, so a 200
		// m run shows 80 to 120.
		Assert.InRange(shown, run * 0.4f, run * 0.6f);
	}
}
