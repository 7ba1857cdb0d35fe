/*
 * Checks how player data is stored and restored: local prefs across quit and restart, snapshots on
 * the saved-games service, and which of the two wins at load. It also checks what pausing
 * schedules and when banners and interstitials show. Cloud and Data build a serialized UserData
 * and put it in the snapshot list the game reads at start, so tests clear that list and add their
 * own snapshots between quit and restart. Loaded asserts that loading reached the main menu.
 */
using System;
using System.Linq;
using System.Text;
using JsonFx.Json;
using UnityEngine;
using Xunit;

public class SaveTests {
	static GameManager gm => GameManager.Instance;

	// A snapshot on the saved-games server, as another device or an earlier session left it.
	static void Cloud(UserData data, long modified) {
		string json = JsonWriter.Serialize(data);
		// stringData and bytes carry the same JSON, and modified sets the timestamp that decides
		// between snapshots.
		GP_Snapshot s = new GP_Snapshot { stringData = json, bytes = Encoding.UTF8.GetBytes(json) };
		s.meta.Title = "DeadlyHighway";
		s.meta.LastModifiedTimestamp = modified;
		GooglePlaySavedGamesManager.snapshots.Add(s);
	}

	static UserData Data(long coin, string platformId, int record = -1) {
		UserData d = new UserData { coin = coin, platformId = platformId };
		// A negative record leaves the record table empty; otherwise city 1 gets that record.
		if (record >= 0) d.record["1"] = record;
		return d;
	}

	static string Me => GooglePlayManager.instance.player.playerId;

	static void Loaded() {
		Assert.Equal(LoadingProgress.COMPLETED, gm.loadingProgress);
		Assert.Equal(CustomLevel.MAIN, gm.currentLevel);
		Assert.NotNull(MainManager.Instance);
	}

	[Fact]
	public void ProgressSurvivesQuitAndRestart() {
		Play.ToMenu();
		gm.ChargeCoin(3000);
		// Buys car 3 with 3500 coins (leaving 500), upgrades its HP once and returns to the city
		// page.
		Play.Do("tap MainManager ToggleGarageCity", "wait 1", "tap 1 OnClick", "tap MainCarListObject OnBuyClick", "wait 1",
			"tap PopupCarInfo ClickBuy", "wait 1", "tap PopupCarShop ClickBuy1", "tap MainGaragePage OnUpgrade1", "tap MainManager ToggleGarageCity");
		// This is SaveTests.Run, not Play.Run: it also waits until the car is driving.
		Run("Hunt1");
		// Nearly empty fuel ends the run within the 3.5-second wait and opens the result popup.
		DriveManager.Instance.CarObj.currentFuel = 0.1f;
		Play.Do("wait 3.5");
		Assert.Contains("[popup result]", Play.Screen());
		UserData was = gm.playerData;
		int record = gm.GetPlayerRecord(GameMode.HUNT, 1, RankingType.DISTANCE);
		Assert.True(record > 0);
		// After the restart a new UserData is read from the saved file. It must match the old one
		// in cars, level, the key spent by the run, coins and record.
		Play.Do("pause", "resume", "quit");
		Play.Restart();
		Play.Do("wait 10");
		UserData d = gm.playerData;
		Assert.NotSame(was, d);
		Assert.Equal(new[] { 2, 3 }, d.hasCar);
		Assert.Equal(2, d.carLevel["3"]["HP"]);
		Assert.Equal(49, d.key);
		Assert.Equal(was.coin, d.coin);
		Assert.InRange(d.coin, 350, 400);
		Assert.Equal(record, gm.GetPlayerRecord(GameMode.HUNT, 1, RankingType.DISTANCE));
	}

	[Fact]
	public void SaveOffTheTitleWritesADatedCloudSnapshot() {
		Play.NewPlayer();
		Play.Do("wait 2");
		// Two seconds in, the game is still on the splash screen, yet already signed in with
		// player data loaded.
		Assert.Equal(CustomLevel.SPLASH, gm.currentLevel);
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Assert.NotNull(gm.playerData);
		// Pausing on the title writes no snapshot.
		Play.Do("pause", "wait 1");
		Assert.Empty(GooglePlaySavedGamesManager.snapshots);
		Play.Do("resume", "wait 10");
		// A coin change after loading writes one snapshot with 600 coins, this player's id and a
		// description starting with today's UTC date.
		gm.ChargeCoin(100);
		Play.Do("wait 1");
		GP_Snapshot s = GooglePlaySavedGamesManager.snapshots.Single();
		UserData d = JsonReader.Deserialize<UserData>(s.stringData);
		Assert.Equal(600, d.coin);
		Assert.Equal(Me, d.platformId);
		Assert.StartsWith(DateTime.UtcNow.ToString("MM/dd/yyyy"), s.meta.Description);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CloudSnapshotIsTakenWhenLocalHasNoRecords(bool newDevice) {
		Play.ToMain();
		string me = Me;
		Play.Do("quit");
		// The game starts either from a fresh prefs file or from the old one with no records, and
		// both take the cloud snapshot with its record of 7.
		if (newDevice) Play.NewPlayer();
		else Play.Restart();
		GooglePlaySavedGamesManager.snapshots.Clear();
		Cloud(Data(1234, me, 7), 1);
		Play.Do("wait 10");
		Loaded();
		Assert.Equal(1234, gm.playerData.coin);
	}

	[Fact]
	public void LocalRecordsOfThisPlayerAreKept() {
		Play.ToMain();
		// A local record and 600 coins for the same player win over the cloud's 1234 without
		// asking.
		gm.UpdatePlayerRecord(RankingType.DISTANCE, 500);
		gm.ChargeCoin(100);
		Play.Do("quit");
		GooglePlaySavedGamesManager.snapshots.Clear();
		Cloud(Data(1234, Me), 1);
		Play.Restart();
		Play.Do("wait 10");
		Loaded();
		Assert.Equal(600, gm.playerData.coin);
		Assert.DoesNotContain(gm.GetTextKey("select_save"), Play.Screen());
	}

	[Theory]
	[InlineData("someone-else", true)]
	[InlineData(null, false)]
	public void RecordsOfAnotherPlayerAskWhichToKeep(string platformId, bool keepLocal) {
		Play.ToMain();
		Play.Do("quit");
		// Local data owned by another id, or by none, with a record, is set against a cloud
		// record. Loading stops at LOAD_PLAYERDATA with the select_save question: Yes keeps the
		// local 777, No takes the cloud 1234.
		PlayerPrefs.SetString("PlayerData", JsonWriter.Serialize(Data(777, platformId, 10)));
		PlayerPrefs.Save();
		GooglePlaySavedGamesManager.snapshots.Clear();
		Cloud(Data(1234, Me, 20), 1);
		Play.Restart();
		Play.Do("wait 5");
		Assert.Contains(gm.GetTextKey("select_save"), Play.Screen());
		Assert.Equal(LoadingProgress.LOAD_PLAYERDATA, gm.loadingProgress);
		Play.Do(keepLocal ? "tap PopupMessage OnBtnYes" : "tap PopupMessage OnBtnNo");
		Play.Do("wait 10");
		Loaded();
		Assert.Equal(keepLocal ? 777 : 1234, gm.playerData.coin);
	}

	[Fact]
	public void ConflictingSnapshotsResolveToTheNewer() {
		Play.ToMain();
		Play.Do("quit");
		GooglePlaySavedGamesManager.snapshots.Clear();
		// The snapshot with the later timestamp wins, and afterwards one snapshot remains, holding
		// its data.
		Cloud(Data(2222, Me), 2000);
		Cloud(Data(1111, Me), 1000);
		Play.Restart();
		Play.Do("wait 10");
		Loaded();
		Assert.Equal(2222, gm.playerData.coin);
		Assert.Contains("\"coin\":2222", GooglePlaySavedGamesManager.snapshots.Single().stringData);
	}

	[Fact]
	public void ASnapshotThatFailsToLoadLeavesTheLocalData() {
		Play.ToMain();
		gm.ChargeCoin(100);
		Play.Do("quit");
		GooglePlaySavedGamesManager.snapshots.Clear();
		Cloud(Data(1234, Me), 1);
		Play.Restart();
		// Waits up to 100 × 0.03 = 3 seconds for the game to list the save, then removes it so
		// loading it fails and the local 600 coins stay.
		for (int i = 0; i < 100 && GooglePlaySavedGamesManager.instance.AvailableGameSaves.Count == 0; i++) Play.Do("wait 0.03");
		GooglePlaySavedGamesManager.snapshots.Clear();
		Play.Do("wait 10");
		Loaded();
		Assert.Equal(600, gm.playerData.coin);
	}

	[Fact]
	public void PauseSchedulesRemindersResumeCancelsThemAndNoneWhenTheyAreOff() {
		Play.ToMain();
		Play.Do("pause");
		var n = AndroidNotificationManager.instance.scheduled;
		// Pausing schedules four reminders at these delays, each message taken from the push_day
		// texts. Resuming cancels them, and with SettingNotification at 0 a pause schedules none.
		Assert.Equal(new[] { 82800, 255600, 860400, 2588400 }, n.Select(x => x.seconds));
		Assert.All(n, x => Assert.Equal("Zombie Road", x.title));
		string[] days = { "1_1", "1_2", "3_1", "3_2", "5_1", "5_2", "10_1", "10_2", "15_1", "15_2", "30_1", "30_2" };
		Assert.All(n, x => Assert.Contains(x.message, days.Select(d => gm.GetTextKey("push_day" + d))));
		Play.Do("resume");
		Assert.Empty(n);
		PlayerPrefs.SetInt("SettingNotification", 0);
		Play.Do("pause");
		Assert.Empty(n);
	}

	static void Run(string mode) {
		Play.Run(mode);
		Play.Do("wait 7");
		Assert.True(DriveManager.Instance.isDriving);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void InterstitialOnEveryThirdGoMainAndBannerOnPauseUnlessAdFree(bool adFree) {
		Play.ToMain();
		// The ad-free flag is set before the run, and the pause popup's banner at (45, 100)
		// appears only without it.
		gm.isAdFree = adFree;
		AndroidAdMobController ads = AndroidAdMobController.instance;
		Run("Hunt1");
		Play.Do("key escape");
		Assert.Contains("[popup pause]", Play.Screen());
		Assert.Equal(!adFree, gm.banner.IsOnScreen);
		if (!adFree) Assert.Equal((45, 100), (gm.banner.x, gm.banner.y));
		// Returning to the main menu hides the banner. The first return shows no interstitial, and
		// the second shows one unless ad-free.
		Play.Do("tap PopupPause onGarrage", "wait 3");
		Assert.False(gm.banner.IsOnScreen);
		Assert.Equal(0, ads.interstitialsShown);
		Run("Hunt1");
		Play.Do("tap CarControllUI OnPauseClick", "tap PopupPause onGarrage", "wait 3");
		Assert.Equal(CustomLevel.MAIN, gm.currentLevel);
		Assert.Equal(adFree ? 0 : 1, ads.interstitialsShown);
	}

	[Fact]
	public void BackKeyOnTheResultAsksToQuitAndBannersFollowThePopups() {
		// The game uses the web services server for this test only, and disposing restores
		// WWW_SERVER.
		using var server = Play.Server();
		Play.ToMain();
		Run("Daily");
		// The first time fuel runs out in a Daily run, the resume popup opens with a banner; OnYes
		// continues driving and hides the banner.
		DriveManager.Instance.CarObj.currentFuel = 0.1f;
		Play.Do("wait 3.5");
		Assert.Contains("[popup resume]", Play.Screen());
		Assert.True(gm.banner.IsOnScreen);
		Play.Do("tap PopupResume OnYes");
		Assert.False(gm.banner.IsOnScreen);
		DriveManager.Instance.CarObj.currentFuel = 0.1f;
		// The second time, the result opens, and the back key adds the quit popup and a banner
		// over it; Close removes both.
		Play.Do("wait 3.5", "key escape", "wait 1");
		Assert.Contains("[popup result]", Play.Screen());
		Assert.Contains("[popup quit]", Play.Screen());
		Assert.True(gm.banner.IsOnScreen);
		Play.Do("tap PopupQuit Close");
		Assert.DoesNotContain("[popup quit]", Play.Screen());
		Assert.False(gm.banner.IsOnScreen);
	}

	[Fact]
	public void BackKeyOnTheMainMenuOpensTheQuitPopup() {
		Play.ToMenu();
		// The back key toggles the quit popup and its banner, and Close shuts it too.
		Play.Do("key escape", "wait 1");
		Assert.Contains("[popup quit]", Play.Screen());
		Assert.Contains("messageLabel: Quit the game?", Play.Screen());
		Assert.True(gm.banner.IsOnScreen);
		Assert.Equal((45, 100), (gm.banner.x, gm.banner.y));
		Play.Do("key escape", "wait 1");
		Assert.DoesNotContain("[popup", Play.Screen());
		Assert.False(gm.banner.IsOnScreen);
		Play.Do("key escape", "wait 1", "tap PopupQuit Close", "wait 1");
		Assert.DoesNotContain("[popup", Play.Screen());
		Play.Do("key escape", "wait 1");
		// Coins charged just before Quit survive the restart: 500 + 5 = 505. Quit also sets
		// Engine.quitRequested.
		gm.ChargeCoin(5);
		Play.Do("tap PopupQuit Quit");
		Assert.True(Engine.quitRequested);
		Play.Restart();
		Play.Do("wait 10");
		Assert.Equal(505, gm.playerData.coin);
	}
}
