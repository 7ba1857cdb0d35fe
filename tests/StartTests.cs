/*
 * Walks a fresh player through start-up with the Play harness: reaching the main menu with the
 * starting coins, keys and car; guest login with its confirm and decline paths; the first-run
 * language choice; and job selection. Assertions read state from the GameManager singleton and
 * from the text dump returned by Play.Screen, whose label lines take the form "name: value".
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void NewPlayerReachesTheMainMenu() {
		Play.ToMain();
		Assert.Equal(CustomLevel.MAIN, GameManager.Instance.currentLevel);
		Assert.Equal(LoadingProgress.COMPLETED, GameManager.Instance.loadingProgress);
		Assert.NotNull(MainManager.Instance);
		// A new player starts with 500 coins, 50 keys and the language popup open. Job type is 0,
		// and it stays 0 until a job is confirmed.
		Assert.Equal(500, GameManager.Instance.playerData.coin);
		string screen = Play.Screen();
		Assert.Contains("coin: 500", screen);
		Assert.Contains("key: 50", screen);
		Assert.Contains(": " + GameManager.Instance.currentCar.carName, screen);
		Assert.Contains("[popup setting_language]", screen);
		Assert.Equal(0, GameManager.Instance.playerData.type);
	}

	[Fact]
	public void GuestLoginAsksThenGoesToTheMainMenu() {
		Play.NewPlayer();
		// Guest login first asks through a message popup. Only Yes continues to the main level,
		// while No leaves the game on SPLASH with no popup open.
		Play.Do("wait 1", "tap TitleManager OnGuestLogin", "wait 1");
		Assert.Contains("messageLabel: " + GameManager.Instance.GetTextKey("guest_login_facebook"), Play.Screen());
		Play.Do("tap PopupMessage OnBtnYes", "wait 1");
		Assert.Equal(CustomLevel.MAIN, GameManager.Instance.currentLevel);
		Assert.NotNull(MainManager.Instance);
	}

	[Fact]
	public void GuestLoginDeclinedStaysOnTheTitle() {
		Play.NewPlayer();
		Play.Do("wait 1", "tap TitleManager OnGuestLogin", "wait 1", "tap PopupMessage OnBtnNo", "wait 1");
		Assert.Equal(CustomLevel.SPLASH, GameManager.Instance.currentLevel);
		Assert.DoesNotContain("[popup", Play.Screen());
	}

	[Fact]
	public void LanguageAtFirstRunChangesTheLabelsAndIsNotAskedAgain() {
		Play.ToMain();
		// Picking Korean stores the locale in PlayerPrefs under SettingLocale. That setting
		// survives a quit and restart, so the language popup is skipped and labels stay translated
		// while job selection is still pending.
		Play.Do("tap PopupSettingLanguage OnKor", "wait 1");
		Assert.Equal((int)Locale.KR, PlayerPrefs.GetInt("SettingLocale"));
		string screen = Play.Screen();
		Assert.Contains("[popup select_job]", screen);
		Assert.Contains("jobName1: 정비사", screen);
		Play.Do("quit");
		Play.Restart();
		Play.Do("wait 10");
		screen = Play.Screen();
		Assert.DoesNotContain("setting_language", screen);
		Assert.Contains("jobName1: 정비사", screen);
	}

	[Fact]
	public void JobSelectStoresTheJobAndViewShowsIt() {
		Play.ToMain();
		// The first tap on a job only focuses it. A second tap on the same job asks for
		// confirmation, and Yes stores the job as playerData.type.
		Play.Do("tap PopupSettingLanguage OnEnglish", "wait 1", "tap PopupJobSelect OnSelectJob2", "tap PopupJobSelect OnSelectJob2");
		Play.Do("wait 1");
		Assert.Contains("messageLabel: Become a Shooter?", Play.Screen());
		Play.Do("tap PopupMessage OnBtnYes", "wait 1");
		Assert.Equal((int)JobType.SHOOTER, GameManager.Instance.playerData.type);
		Assert.DoesNotContain("[popup", Play.Screen());
		Assert.Contains("playerType: Shooter", Play.Screen());
		Play.Do("tap MainManager OnViewJob", "wait 1");
		string screen = Play.Screen();
		Assert.Contains("viewSelected2: ✔", screen);
		Assert.DoesNotContain("viewSelected1", screen);
	}

	[Fact]
	public void JobSelectConfirmsOnlyASecondTapOnTheSameJobAndNoKeepsIt() {
		Play.ToMain();
		// Tapping job 1 and then job 3 moves the focus without asking. No on the later
		// confirmation keeps type 0 and leaves the job popup open.
		Play.Do("tap PopupSettingLanguage OnEnglish", "wait 1", "tap PopupJobSelect OnSelectJob1", "tap PopupJobSelect OnSelectJob3");
		string screen = Play.Screen();
		Assert.DoesNotContain("[popup message]", screen);
		Assert.Contains("jobFocus3", screen);
		Assert.DoesNotContain("jobFocus1", screen);
		Play.Do("tap PopupJobSelect OnSelectJob3", "wait 1", "tap PopupMessage OnBtnNo", "wait 1");
		Assert.Equal(0, GameManager.Instance.playerData.type);
		Assert.Contains("[popup select_job]", Play.Screen());
	}
}
