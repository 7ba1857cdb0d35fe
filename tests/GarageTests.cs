/*
 * Drives the garage and city pages of the main menu through taps, as a new player who made the
 * first-run choices, then checks the player data, the GameManager state and the on-screen labels.
 * Play.ToMenu starts each test from a fresh PlayerPrefs file with 500 coins and the Sedan (car 2)
 * selected, so coin values are counted from 500 unless a test sets pd.coin. The static gm, pd and
 * mm properties read the singletons again on each access, so they follow whatever instance the
 * latest start created.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GarageTests {
	static GameManager gm => GameManager.Instance;
	static UserData pd => GameManager.Instance.playerData;
	static MainManager mm => MainManager.Instance;

	/// <summary>
	/// The same ToggleGarageCity tap switches back to the city page, so two calls return to where
	/// it started.
	/// </summary>
	static void ToGarage() {
		Play.Do("tap MainManager ToggleGarageCity", "wait 1");
	}

	/// <summary>
	/// Walks from the carousel to the car shop popup. item is the carousel entry's name, not a car
	/// id: entry 3 holds car 5 and entry 1 holds car 3. The one-second waits let each popup open
	/// before the next tap reaches it.
	/// </summary>
	static void OpenCarShop(string item) {
		Play.Do("tap " + item + " OnClick", "tap MainCarListObject OnBuyClick", "wait 1", "tap PopupCarInfo ClickBuy", "wait 1");
	}

	[Fact]
	public void GarageShowsTheSelectedCarAndTogglesWithTheCityPage() {
		Play.ToMenu();
		ToGarage();
		Assert.True(mm.garagePage.gameObject.activeSelf);
		Assert.False(mm.cityPage.gameObject.activeSelf);
		string s = Play.Screen();
		Assert.Contains("nameLabel: Sedan", s);
		Assert.Contains("statLevelLabel1: Lv.1", s);
		Assert.Contains("upgradeCostLabel1: 100", s);
		Assert.Contains("upgradeCostLabel3: 70", s);
		// Worked value: 0.1 + 0.9 × 90 / 150 = 0.64, compared to three decimals.
		Assert.Equal(0.1f + 0.9f * 90f / 150f, mm.garagePage.statBar1.fillAmount, 3);
		Play.Do("tap MainManager ToggleGarageCity");
		Assert.True(mm.cityPage.gameObject.activeSelf);
		Assert.False(mm.garagePage.gameObject.activeSelf);
	}

	[Fact]
	public void CarouselCentersAndSelectsAnotherCar() {
		Play.ToMenu();
		ToGarage();
		// One step right from car 2 selects car 3, and the selection is written to both
		// gm.currentCar and pd.currentCar.
		Play.Do("tap MainCarListObject OnBtnRight");
		Assert.Equal(3, gm.currentCar.carId);
		Assert.Equal(3, pd.currentCar);
		Assert.Contains("nameLabel: Pickup", Play.Screen());
		Assert.Contains("btnBuyLabel: Buy", Play.Screen());
		Assert.Equal("Lv.1", mm.garagePage.statLevelLabel1.text);
		// Tapping carousel entry 3 selects car 5 directly, without stepping.
		Play.Do("tap 3 OnClick");
		Assert.Equal(5, pd.currentCar);
		// Three steps left from car 5 land on car 2 again. An owned car shows no buy button, and
		// its remaining-time label shows the infinite sign.
		Play.Do("tap MainCarListObject OnBtnLeft", "tap MainCarListObject OnBtnLeft", "tap MainCarListObject OnBtnLeft");
		Assert.Equal(2, pd.currentCar);
		Assert.DoesNotContain("btnBuyLabel", Play.Screen());
		Assert.Equal(gm.GetTextKey("infinite_char"), mm.carListObject.remainLabel.text);
	}

	[Fact]
	public void UpgradePaysTheCostAndRaisesTheLevel() {
		Play.ToMenu();
		ToGarage();
		// The Sedan's first HP upgrade costs 100: 500 − 100 = 400 coins, level 1 → 2, and the cost
		// label then reads 200 for the next level.
		Play.Do("tap MainGaragePage OnUpgrade1");
		Assert.Equal(400, pd.coin);
		Assert.Equal(2, pd.carLevel["2"]["HP"]);
		Assert.Equal(95f, gm.currentCar.hp);
		Assert.Contains("statLevelLabel1: Lv.2", Play.Screen());
		Assert.Contains("upgradeCostLabel1: 200", Play.Screen());
	}

	[Fact]
	public void SpecialCarIsRentedForTheChosenDays() {
		Play.ToMenu();
		ToGarage();
		// Car 5 opens the car-info popup with its one-day rental price before any coins move.
		Play.Do("tap 3 OnClick", "tap MainCarListObject OnBuyClick", "wait 1");
		Assert.Contains("[popup car_info]", Play.Screen());
		Assert.Contains("periodLabel1: 1" + gm.GetTextKey("day") + " 300", Play.Screen());
		Play.Do("tap PopupCarInfo ClickBuy", "wait 1");
		Assert.Contains("[popup car_shop]", Play.Screen());
		// A one-day rental: 500 − 300 = 200 coins, an end time of now + 86400 seconds in
		// hasCarFinish and no entry in hasCar. The car becomes current with a 24:00 countdown.
		Play.Do("tap PopupCarShop ClickBuy1");
		Assert.Equal(200, pd.coin);
		Assert.Equal("200", mm.coinRemainLabel.text);
		Assert.Equal(gm.GetCurrentTime() + 86400, pd.hasCarFinish["5"]);
		Assert.DoesNotContain(5, pd.hasCar);
		Assert.Equal(5, gm.currentCar.carId);
		Assert.Equal(gm.GetTextKey("buy_car_success"), Play.Message());
		Assert.Equal("24:00", mm.carListObject.remainLabel.text);
	}

	[Fact]
	public void ModesSetTheCityAndTheSecondCityCanBeBought() {
		Play.ToMenu();
		// Choosing a mode sets both gm.currentCity and gm.currentMode. City 2 is not owned yet, so
		// its buy button shows the city's name and price.
		Play.Do("tap MainCityPage ClickModeHunt2");
		Assert.Equal(2, gm.currentCity);
		Assert.Equal(GameMode.HUNT, gm.currentMode);
		Assert.Contains("buyBtnNameLabel: Tokyo", Play.Screen());
		Assert.Contains("buyBtnCostLabel: 5,000", Play.Screen());
		// 5100 − 5000 leaves 100, which the coin label must show too.
		pd.coin = 5100;
		Play.Do("tap MainCityPage OnBuyClick");
		Assert.Contains(2, pd.hasCity);
		Assert.Equal(100, pd.coin);
		Assert.Equal("100", mm.coinRemainLabel.text);
		Assert.False(mm.cityPage.buyBtnObject.activeSelf);
		Assert.Equal(string.Format(gm.GetTextKey("buy_city_success"), "Tokyo"), Play.Message());
	}

	[Fact]
	public void HuntRunUsesAKey() {
		Play.ToMenu();
		pd.key = 5;
		// Spending the key also starts the regeneration timer at now + chargeTime, and the menu
		// manager goes inactive for the run.
		Play.Run("Hunt1");
		Assert.Equal(4, pd.key);
		Assert.Equal(gm.GetCurrentTime() + gm.chargeTime, pd.nextKeyRegenTime);
		Assert.False(mm.isActive);
	}

	[Fact]
	public void UpgradeCostsFollowJobAndLevelAndStopAtMax() {
		Play.ToMenu(2);
		ToGarage();
		var costs = gm.carList[2].upgradeCost;
		// For each job at level 2, the stat matching pd.type costs 140 instead of 200; HP gets no
		// job discount.
		foreach (int job in new[] { 1, 2, 3 }) {
			pd.type = job;
			Assert.Equal(job == 1 ? 140 : 200, gm.GetUpgradeCost(UpgradeCarType.ACCEL, costs, 2));
			Assert.Equal(job == 2 ? 140 : 200, gm.GetUpgradeCost(UpgradeCarType.SPEED, costs, 2));
			Assert.Equal(job == 3 ? 140 : 200, gm.GetUpgradeCost(UpgradeCarType.BOOSTER, costs, 2));
			Assert.Equal(200, gm.GetUpgradeCost(UpgradeCarType.HP, costs, 2));
		}
		// At level 10 the cost is 0, which marks the maximum.
		Assert.Equal(0, gm.GetUpgradeCost(UpgradeCarType.HP, costs, 10));
		pd.type = 2;
		// 50 coins cannot pay for the speed upgrade, so the failure message appears and neither
		// coins nor level change.
		pd.coin = 50;
		Play.Do("tap MainGaragePage OnUpgrade4");
		Assert.Equal(gm.GetTextKey("buy_car_fail"), Play.Message());
		Assert.Equal(50, pd.coin);
		Assert.Equal(1, pd.carLevel["2"]["SPEED"]);
		Play.Do("tap PopupMessage Close", "wait 1");
		pd.coin = 2000;
		// From level 9, the first tap reaches level 10 and the second is refused. The coins
		// therefore fall by 1120 in total and the level stays at 10.
		pd.carLevel["2"]["SPEED"] = 9;
		Play.Do("tap MainGaragePage OnUpgrade4", "tap MainGaragePage OnUpgrade4");
		Assert.Equal(2000 - 1120, pd.coin);
		Assert.Equal(10, pd.carLevel["2"]["SPEED"]);
		// Worked value: 0.2 + 9 × 0.015 = 0.335 at level 10. Reaching the maximum also shows MAX,
		// hides the upgrade button and unlocks ach_upgrade_max.
		Assert.Equal(0.2f + 9 * 0.015f, gm.currentCar.maxSpeed, 4);
		Assert.Equal("MAX", mm.garagePage.statLevelLabel4.text);
		Assert.False(mm.garagePage.btnUpgrade4.activeSelf);
		Assert.Contains(SA_Singleton<GooglePlayManager>.instance.achievements, a => a.id == "ach_upgrade_max" && a.state == GPAchievementState.STATE_UNLOCKED);
	}

	[Fact]
	public void AfterTheRentalEndsTheCarIsOfferedAtSalePrices() {
		Play.ToMenu();
		ToGarage();
		OpenCarShop("3");
		Play.Do("tap PopupCarShop ClickBuy1", "wait 1", "tap PopupMessage Close", "wait 1");
		// While the rental runs, the car is not on sale.
		Assert.Equal(CarSaleType.NONE, gm.CheckSaleCar(gm.carList[5]));
		// TestResetCarRemain ends the rental. Stepping away from car 5 and back makes the carousel
		// redraw its buttons.
		Play.Do("tap 3 TestResetCarRemain", "wait 1", "tap MainCarListObject OnBtnLeft", "tap MainCarListObject OnBtnRight");
		Assert.False(gm.HasCar(gm.carList[5]));
		Assert.Contains("btnBuyLabel: Buy", Play.Screen());
		Assert.Contains("saleLabel: SALE", Play.Screen());
		Play.Do("tap MainCarListObject OnBuyClick", "wait 1", "tap PopupCarInfo ClickBuy", "wait 1");
		Assert.Contains("costSale1: 150", Play.Screen());
		// Buying at the sale price: 200 − 150 = 50 coins, after which the car is owned.
		Play.Do("tap PopupCarShop ClickBuySale1");
		Assert.Equal(50, pd.coin);
		Assert.True(gm.HasCar(gm.carList[5]));
		long now = gm.GetCurrentTime();
		// The sale type follows how many days ago hasCarFinish lies. The extra 10 seconds put each
		// case just past its whole-day mark, and −1 day puts the end in the future: −1 and 2 give
		// NONE, 4 gives SALE_B and 6 gives SALE_A.
		foreach ((int days, CarSaleType sale) in new[] { (-1, CarSaleType.NONE), (2, CarSaleType.NONE), (4, CarSaleType.SALE_B), (6, CarSaleType.SALE_A) }) {
			pd.hasCarFinish["5"] = now - days * 86400 - 10;
			Assert.Equal(sale, gm.CheckSaleCar(gm.carList[5]));
		}
	}

	[Fact]
	public void KeysComeBackOneAChargeTimeUpToMaxKey() {
		Play.ToMenu();
		long now = gm.GetCurrentTime();
		// Assigning pd.key settles the regeneration due by now. With the timer a day overdue, the
		// count fills to maxKey and the timer is cleared to 0.
		pd.nextKeyRegenTime = now - 86400;
		pd.key = 4;
		Assert.Equal(gm.maxKey, pd.key);
		Assert.Equal(0, pd.nextKeyRegenTime);
		// Starting from 1 key with the timer 1795 seconds overdue gives 4 keys, with the next one
		// 5 seconds away.
		pd.nextKeyRegenTime = now - 1795;
		pd.key = 1;
		Assert.Equal(4, pd.key);
		Assert.Equal(now + 5, pd.nextKeyRegenTime);
		// The label counts down in mm:ss as frames pass. Once the last key arrives it reads MAX
		// and the count shows 5.
		mm.UpdatePlayerInfo();
		Assert.Equal("00:05", mm.keyRemainLabel.text);
		Play.Do("wait 2");
		Assert.Equal("00:03", mm.keyRemainLabel.text);
		Play.Do("wait 4");
		Assert.Equal("MAX", mm.keyRemainLabel.text);
		Assert.Equal("5", mm.keyNumLabel.text);
	}

	[Fact]
	public void WithNoKeyPlayFailsAndOpensTheKeyShopAndAGoldKeyMakesHuntFree() {
		Play.ToMenu();
		// With no key and the timer still running, CheckKeyTicket refuses the run and keeps the
		// count at 0. After the message closes, the key shop opens.
		pd.nextKeyRegenTime = gm.GetCurrentTime() + 300;
		pd.key = 0;
		Play.Do("tap MainCityPage ClickModeHunt1", "tap MainManager CheckKeyTicket", "wait 1");
		Assert.Equal(gm.GetTextKey("play_fail"), Play.Message());
		Assert.Equal(0, pd.key);
		Play.Do("tap PopupMessage Close", "wait 1");
		Assert.NotNull(Object.FindObjectOfType<PopupShop>());
		Play.Do("tap PopupShop Close", "wait 1");
		// ChargeKey(0) grants a gold key lasting 86400 seconds. While it lasts, the key label
		// reads Free and a run starts without spending a key.
		gm.ChargeKey(0);
		Assert.Equal(gm.GetCurrentTime() + 86400, pd.goldKeyFinishTime);
		mm.UpdatePlayerInfo();
		Assert.Equal("Free", mm.keyNumLabel.text);
		Play.Do("tap MainManager CheckKeyTicket");
		Assert.Equal(0, pd.key);
		Assert.False(mm.isActive);
	}

	[Fact]
	public void CoinChecksGuardCarsAndCities() {
		Play.ToMenu();
		ToGarage();
		OpenCarShop("1");
		// Car 3 costs more than the starting 500 coins, so the purchase is refused and nothing
		// changes.
		Play.Do("tap PopupCarShop ClickBuy1");
		Assert.Equal(gm.GetTextKey("buy_car_fail"), Play.Message());
		Assert.Equal(500, pd.coin);
		Assert.False(gm.HasCar(gm.carList[3]));
		Play.Do("tap PopupMessage Close", "wait 1");
		pd.coin = 3000;
		// 3000 coins buy car 3 exactly, leaving 0.
		Play.Do("tap MainCarListObject OnBuyClick", "wait 1", "tap PopupCarInfo ClickBuy", "wait 1", "tap PopupCarShop ClickBuy1");
		Assert.Equal(0, pd.coin);
		Assert.Equal("0", mm.coinRemainLabel.text);
		Assert.Contains(3, pd.hasCar);
		Assert.Equal(gm.GetTextKey("infinite_char"), mm.carListObject.remainLabel.text);
		// With 0 coins the city purchase is refused as well, using the same buy_car_fail message.
		Play.Do("tap MainManager ToggleGarageCity", "tap MainCityPage ClickModeHunt2", "tap MainCityPage OnBuyClick");
		Assert.DoesNotContain(2, pd.hasCity);
		Assert.Equal(gm.GetTextKey("buy_car_fail"), Play.Message());
	}

	[Fact]
	public void EachModeShowsItsRule() {
		Play.ToMenu();
		(string tap, int city, GameMode mode, string rule)[] modes = {
			("Hunt3", 3, GameMode.HUNT, "map_no"), ("Extreme", 1, GameMode.EXTREME, "need_ticket"),
			("Panic", 2, GameMode.PANIC, "require_tokyo"), ("Daily", 1, GameMode.DAILY, gm.CheckPlayDaily() ? "daily_desc" : "daily_disable")
		};
		foreach (var m in modes) {
			Play.Do("tap MainCityPage ClickMode" + m.tap);
			Assert.Equal(m.city, gm.currentCity);
			Assert.Equal(m.mode, gm.currentMode);
			Assert.Equal(gm.GetTextKey(m.rule), mm.cityPage.disableBtnLabel.text);
		}
		// Extreme needs a ticket and Panic needs city 2 owned. Once each condition is met, the
		// disabled button is hidden.
		pd.ticket = 1;
		Play.Do("tap MainCityPage ClickModeExtreme");
		Assert.False(mm.cityPage.disableBtnObject.activeSelf);
		pd.hasCity.Add(2);
		Play.Do("tap MainCityPage ClickModePanic");
		Assert.False(mm.cityPage.disableBtnObject.activeSelf);
	}
}
