/*
 * Exercises the main-menu popups (shop, start items, settings, reset, player card, ranking and
 * achievements) for a new player placed on the main menu by Play.ToMain, using Play's taps and
 * screen dump. Such a player starts with 500 coins and 50 keys, so expected values are counted
 * from there. CloseMessage and Keys prepare state between steps: the first gives a message popup
 * time to open and to close, and the second lowers the key count below maxKey.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests {
	static GameManager gm => GameManager.Instance;
	static UserData pd => GameManager.Instance.playerData;

	static void CloseMessage() {
		// The wait before Close lets the message open, and the wait after lets it close before the
		// next tap goes to the popup beneath.
		Play.Do("wait 1", "tap PopupMessage Close", "wait 1");
	}

	// Fewer keys than maxKey, the regen timer running as after a HUNT run.
	static void Keys(int n) {
		// The timer is set before the count. Assigning pd.key with an overdue timer refills the
		// keys (see KeysComeBackOneAChargeTimeUpToMaxKey), while a timer chargeTime ahead keeps n.
		pd.nextKeyRegenTime = gm.GetCurrentTime() + gm.chargeTime;
		pd.key = n;
	}

	[Fact]
	public void ShopSellsKeysAndItemsAndListsTheCoinPacks() {
		Play.ToMain();
		Keys(2);
		Play.Do("tap MainManager OnBtnShop", "wait 1");
		string s = Play.Screen();
		Assert.Contains("[popup shop]", s);
		Assert.Contains("titleLabel: Coin Shop", s);
		// Two coin pack rows each show a coinLabel1, one with 1,000 and one with 12,000.
		Assert.Contains("coinLabel1: 1,000", s);
		Assert.Contains("coinLabel1: 12,000", s);
		// Key tab entry 2 adds one key for 50 coins: 2 → 3 keys and 500 → 450 coins.
		Play.Do("tap PopupShop ClickTabKey", "tap shopItems/2 ClickBuy");
		Assert.Equal(3, pd.key);
		Assert.Equal(450, pd.coin);
		Assert.Equal("Keys purchased!", Play.Message());
		CloseMessage();
		// Entry 1 adds five keys for 200 coins, taking the count past maxKey to 8.
		Play.Do("tap shopItems/1 ClickBuy");
		Assert.Equal(8, pd.key);
		Assert.Equal(250, pd.coin);
		CloseMessage();
		Play.Do("tap PopupShop ClickTabCarItem");
		Assert.Contains("itemDescLabel: Bright roads at night for 30 min", Play.Screen());
		// Car item entry 4 is the wiper, for 100 coins. Its 1800 seconds may have lost a few by
		// the time of the check, hence the range.
		Play.Do("tap shopItems/4 ClickBuy");
		Assert.Equal(150, pd.coin);
		Assert.InRange(gm.GetCarItemRemainTime(CarItemType.WIPER), 1795, 1800);
		Assert.Equal("Item purchased!", Play.Message());
	}

	[Fact]
	public void ShopRefusesFullKeysActiveItemsAndTooFewCoins() {
		Play.ToMain();
		// A new player holds 50 keys, so the key purchase is refused and the count is unchanged.
		Play.Do("tap MainManager OnBtnShop", "wait 1", "tap PopupShop ClickTabKey", "tap shopItems/2 ClickBuy");
		Assert.Equal("Your keys are already full.", Play.Message());
		Assert.Equal(50, pd.key);
		CloseMessage();
		// Key entry 0 costs more than the 500 coins held, so it is refused and goldKeyFinishTime
		// stays 0.
		Play.Do("tap shopItems/0 ClickBuy");
		Assert.Equal("Not enough coins.", Play.Message());
		Assert.Equal(0, pd.goldKeyFinishTime);
		CloseMessage();
		// Car item entries 0 and 1 both grant LIGHT. The first costs 100 (500 → 400), and the
		// second is refused while the light runs.
		Play.Do("tap PopupShop ClickTabCarItem", "tap shopItems/0 ClickBuy");
		CloseMessage();
		Play.Do("tap shopItems/1 ClickBuy");
		Assert.Equal("This item is still active.", Play.Message());
		Assert.Equal(400, pd.coin);
		Assert.InRange(gm.GetCarItemRemainTime(CarItemType.LIGHT), 1790, 1800);
	}

	[Fact]
	public void CoinPurchaseAnsweredUnpaidAddsNothing() {
		Play.ToMain();
		Keys(2);
		// The shop opens on the coin tab, and entry 1 requests the coin_pack_3000 product. By
		// default the purchase is answered as failed, so coins and keys stay as they were.
		Play.Do("tap MainManager OnBtnShop", "wait 1", "tap shopItems/1 ClickBuy", "wait 1");
		Assert.Equal("coin_pack_3000", AndroidInAppPurchaseManager.instance.purchaseRequests.Single());
		Assert.Equal("Purchase failed.", Play.Message());
		Assert.Equal(500, pd.coin);
		Assert.Equal(2, pd.key);
		// The static flag makes the next purchase succeed, and the finally block clears it so
		// later tests see failures again. A paid pack adds 3000 coins and refills the keys to
		// maxKey.
		AndroidInAppPurchaseManager.testPurchasesSucceed = true;
		try {
			CloseMessage();
			Play.Do("tap shopItems/1 ClickBuy", "wait 1");
			Assert.Equal(3500, pd.coin);
			Assert.Equal(gm.maxKey, pd.key);
		} finally {
			AndroidInAppPurchaseManager.testPurchasesSucceed = false;
		}
	}

	[Fact]
	public void CoinBonusShowsAfterThreeGames() {
		Play.ToMain();
		// The bonus turns on at the third played game, not before.
		for (int i = 0; i < 2; i++) gm.currentPlayedGameCount++;
		Assert.False(gm.isCoinBonus);
		gm.currentPlayedGameCount++;
		Assert.True(gm.isCoinBonus);
		Play.Do("tap MainManager OnBtnShop", "wait 1");
		string s = Play.Screen();
		Assert.Contains("coinBonusMark: BONUS", s);
		Assert.Contains("coinLabel3: 1,200", s);
		Play.Do("wait 2");
		// The expected text is the ShopBonusFinishTime pref minus now, formatted the way the label
		// is.
		Assert.Equal(gm.GetHourSecString(PlayerPrefs.GetInt("ShopBonusFinishTime") - (int)gm.GetCurrentTime()), Object.FindObjectOfType<PopupShop>().coinBonusRemainLabel.text);
	}

	[Fact]
	public void StartItemsAreBoughtBeforeTheRun() {
		Play.ToMain();
		// Engine Start opens the start item popup before the run begins.
		Play.Do("tap MainManager OnEngineStart", "wait 1");
		Assert.Contains("[popup start_item]", Play.Screen());
		// Light 1 and wiper 2 together cost 400 coins, leaving 100, and the wiper shows two
		// minutes left.
		Play.Do("tap PopupStartItem OnBuyLight1", "tap PopupStartItem OnBuyWiper2");
		Assert.Equal(100, pd.coin);
		Assert.True(gm.CheckCarItemEnable(CarItemType.LIGHT));
		Assert.Contains("wiperRemainLabel: 02:00", Play.Screen());
		// OnCheckBtn before OnStart turns the popup off for later runs. Starting spends one key
		// (50 → 49) and closes the popup.
		Play.Do("tap PopupStartItem OnCheckBtn", "tap PopupStartItem OnStart");
		Assert.Equal(49, pd.key);
		Assert.Null(Object.FindObjectOfType<PopupStartItem>());
		Assert.False(gm.CheckShowStartItem());
	}

	[Fact]
	public void StartItemRefusesActiveItemAndTooFewCoins() {
		Play.ToMain();
		// The second bumper is refused while the first is still active.
		Play.Do("tap MainManager OnEngineStart", "wait 1", "tap PopupStartItem OnBuyBumper1", "tap PopupStartItem OnBuyBumper2");
		Assert.Equal("This item is still active.", Play.Message());
		CloseMessage();
		// After the light, 50 coins are left, so the wiper is refused for lack of coins.
		Play.Do("tap PopupStartItem OnBuyLight2", "tap PopupStartItem OnBuyWiper1");
		Assert.Equal("Not enough coins.", Play.Message());
		Assert.Equal(50, pd.coin);
		Assert.False(gm.CheckCarItemEnable(CarItemType.WIPER));
		CloseMessage();
		// Without OnCheckBtn the popup stays enabled.
		Play.Do("tap PopupStartItem OnStart");
		Assert.True(gm.CheckShowStartItem());
	}

	[Fact]
	public void SettingsAreKeptAfterARestart() {
		Play.ToMain();
		Play.Do("tap MainManager OnBtnSettings", "wait 1");
		Assert.DoesNotContain("googleLoginBtn", Play.Screen());
		// BGM and push are switched off, the pad moves to the right, sensitivity goes 5 → 6 and
		// the language steps once to KR. On the next flag page, flags/13 ClickItem2 picks flag 40.
		Play.Do("tap PopupSettings onBGM", "tap PopupSettings onPush", "tap PopupSettings onControlRight", "tap PopupSettings OnSensiUp",
			"tap PopupSettings OnLanguage", "tap PopupSettings OnFlag", "wait 1", "tap PopupSettingLocale ClickRight", "wait 2", "tap flags/13 ClickItem2", "wait 1");
		Assert.Equal(40, pd.flag);
		// quit writes the prefs file, and Restart reads the same file back.
		Play.Do("tap PopupSettings Close", "wait 1", "quit");
		Play.Restart();
		Play.Do("wait 10", "tap MainManager OnBtnSettings", "wait 1");
		string s = Play.Screen();
		// An unchecked box is missing from the screen dump, while a checked one shows ✔.
		Assert.DoesNotContain("bgmCheck", s);
		Assert.DoesNotContain("pushCheck", s);
		Assert.Contains("effectCheck: ✔", s);
		Assert.Contains("controlLabel: 왼쪽 패드", s);
		Assert.Contains("sensiLabel: 6", s);
		Assert.Equal(Locale.KR, gm.locale);
		Assert.Equal(LocaleKey.ko_KR, (LocaleKey)pd.flag);
		Assert.Equal("ko_KR", Object.FindObjectOfType<PopupSettings>().flagSprite.spriteName);
	}

	[Fact]
	public void SettingsStayWithinTheirRanges() {
		Play.ToMain();
		Play.Do("tap MainManager OnBtnSettings", "wait 1", "tap PopupSettings OnControlLeft");
		Assert.Equal(ControlType.TILTING, gm.controlType);
		// Eight steps up stop sensitivity at 10, and pressing right stops the control at
		// PAD_RIGHT.
		for (int i = 0; i < 8; i++) Play.Do("tap PopupSettings OnSensiUp", "tap PopupSettings onControlRight");
		Assert.Equal(10, gm.GetTiltingSensitive());
		Assert.Equal(ControlType.PAD_RIGHT, gm.controlType);
		// Twelve steps down stop at 1.
		for (int i = 0; i < 12; i++) Play.Do("tap PopupSettings OnSensiDown");
		Assert.Equal(1, gm.GetTiltingSensitive());
		Assert.Contains("sensiLabel: 1", Play.Screen());
		// Four language steps come back to EN.
		for (int i = 0; i < 4; i++) Play.Do("tap PopupSettings OnLanguage");
		Assert.Equal(Locale.EN, gm.locale);
	}

	[Fact]
	public void ResetAsksThenStartsAfresh() {
		Play.ToMain();
		gm.ChargeCoin(100);
		// OnBtnNo keeps the 600 coins and leaves the settings popup open.
		Play.Do("tap MainManager OnBtnSettings", "wait 1", "tap PopupSettings TesetReset", "wait 1", "tap PopupMessage OnBtnNo");
		Play.Do("wait 1");
		Assert.Equal(600, pd.coin);
		Assert.Contains("[popup settings]", Play.Screen());
		// Yes restores the starting 500 coins, deletes SettingBGM and reopens the first-run
		// language popup.
		Play.Do("tap PopupSettings TesetReset", "wait 1", "tap PopupMessage OnBtnYes", "wait 1");
		Assert.Equal(500, pd.coin);
		Assert.False(PlayerPrefs.HasKey("SettingBGM"));
		Assert.Contains("[popup setting_language]", Play.Screen());
	}

	[Fact]
	public void PlayerCardShowsNameAndJob() {
		Play.ToMain();
		// Job 3 is shown as Crazy with the icon_license_3 sprite.
		Play.Choose(3);
		Play.Do("tap MainManager OnBtnPlayer", "wait 1");
		string s = Play.Screen();
		Assert.Contains("[popup license]", s);
		Assert.Contains("nameLabel: " + pd.name, s);
		Assert.Contains("typeLabel: Crazy", s);
		Assert.Equal("icon_license_3", Object.FindObjectOfType<PopupLicense>().typeIcon.spriteName);
	}

	[Fact]
	public void RankingLoadsTheBoardAndMyRow() {
		Play.ToMain();
		// The daily distance board holds one rival score, shown as 2,000 m.
		GooglePlayManager.instance.scores["lb_daily_distance"] = new System.Collections.Generic.Dictionary<string, long> { { "rival", 20000302 } };
		gm.currentMode = GameMode.DAILY;
		gm.currentCity = 1;
		// A DAILY record of 1234 in city 1 is posted and ranks second, beneath the rival.
		gm.UpdatePlayerRecord(RankingType.DISTANCE, 1234);
		Play.Do("tap MainManager OnBtnRanking", "wait 1", "tap city1 ClickCity", "wait 1");
		string s = Play.Screen();
		Assert.Contains("selected: ✔\nrankingName: Daily Distance", s);
		Assert.Contains("rankingNumLabel: 1\nnameLabel: rival\nrecordLabel: 2,000 m", s);
		Assert.Contains("rankingNumLabel: 2\nnameLabel: " + pd.name + "\nrecordLabel: 1,234 m", s);
		Assert.Contains("myRecordLabel: 1,234 m", s);
	}

	[Fact]
	public void OnlyDailyRunsReachTheBoardsAndAZeroKillRunReadsOnIt() {
		Play.ToMain();
		gm.currentMode = GameMode.DAILY;
		gm.currentCity = 1;
		// Only the daily run reaches a board: lb_daily_kill is the sole key afterwards, even for a
		// value of 0. The HUNT distance is kept locally and shows as my record on the first board.
		gm.UpdatePlayerRecord(RankingType.ZOMBIE_KILL, 0);
		gm.currentMode = GameMode.HUNT;
		gm.UpdatePlayerRecord(RankingType.DISTANCE, 900);
		Assert.Equal(new[] { "lb_daily_kill" }, GooglePlayManager.instance.scores.Keys);
		Play.Do("tap MainManager OnBtnRanking", "wait 1");
		Assert.Contains("myRecordLabel: 900 m", Play.Screen());
		// City 2 lists the kill board with a single row reading 0 Kill, and the loading indicator
		// is gone.
		Play.Do("tap city2 ClickCity", "wait 1");
		string s = Play.Screen();
		Assert.Contains("recordLabel: 0 Kill", s);
		Assert.Contains("myRecordLabel: 0 Kill", s);
		Assert.Single(Object.FindObjectsOfType<RankingListItem>());
		Assert.Null(Object.FindObjectOfType<Loading>());
	}

	[Fact]
	public void AchievementsShowWhatWasReported() {
		Play.ToMain();
		// 500 + 9500 = 10000 coins unlocks ach_has_coin_10000, while ach_buy_coin is not reported.
		gm.ChargeCoin(9500);
		Play.Do("tap MainManager OnBtnChallange");
		GooglePlayManager g = GooglePlayManager.instance;
		Assert.Equal(1, g.achievementsUIShown);
		Assert.Contains(g.achievements, a => a.id == "ach_has_coin_10000" && a.state == GPAchievementState.STATE_UNLOCKED);
		Assert.DoesNotContain(g.achievements, a => a.id == "ach_buy_coin");
	}
}
