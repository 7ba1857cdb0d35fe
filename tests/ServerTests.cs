/*
 * Drives the game through the Play harness to check the jobs that depend on web services: fetching
 * server time at start and on resume, falling back to the device clock when the time service
 * refuses or is unreachable, the daily bonus and its ticket lapse, and the promotion list with its
 * app links, resume rewards and ad cooldown. xUnit builds a new instance for each test, so each
 * test gets its own server from the field initializer, and Dispose shuts it down afterwards. Game
 * state is read through the GameManager singleton. Tests that set WWW_SERVER change a process-wide
 * environment variable before the player starts, so the game's requests go to that address.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// The jobs that need the web services, against the server stand-in (Play.Server), for each test here only.
public class ServerTests : IDisposable {
	readonly IDisposable server = Play.Server();
	static GameManager gm => GameManager.Instance;

	public void Dispose() => server.Dispose();

	/// <summary>
	/// Wall-clock seconds since the Unix epoch, used as the reference that the game's clock is
	/// compared against.
	/// </summary>
	static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

	// Statics outlive a restart in this process: drop the list handlers of popups that a reset destroyed.
	static void OpenPromotion() {
		PromotionProtocol.ActionGetListComplete = a => { };
		Play.Do("tap UIManager OpenPromotion", "wait 1");
	}

	[Fact]
	public void ServerTimeIsFetchedAtStartAndOnResume() {
		Play.NewPlayer();
		Play.Do("wait 0.1");
		Assert.True(gm.isSuccessGetServerTime);
		long t = gm.GetCurrentTime();
		// Right after start, the fetched time must match the test's own clock within one second
		// either way.
		Assert.InRange(t - Now, -1, 1);
		Play.Do("wait 5.5");
		// Waiting 5.5 seconds must add exactly 5 to the game clock, not 6.
		Assert.Equal(t + 5, gm.GetCurrentTime());
		Play.Do("resume", "wait 0.1");
		Assert.True(gm.isSuccessGetServerTime);
		Assert.InRange(gm.GetCurrentTime() - Now, -1, 1);
	}

	// The time service refuses (a bad key or the rate limit): the game keeps the device clock and no server time.
	[Fact]
	public void AFailedTimeAnswerLeavesTheDevicesClock() {
		// Binding to port 0 lets the OS pick a free port, and stopping right away frees that port
		// for the HttpListener below.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		using HttpListener refusing = new HttpListener();
		refusing.Prefixes.Add(url);
		refusing.Start();
		// A background thread answers every request with a FAILED status body. The
		// HttpListenerException that GetContext throws when the listener is disposed at test end
		// is swallowed, and IsListening then ends the loop.
		new Thread(() => {
			byte[] answer = Encoding.UTF8.GetBytes("{\"status\":\"FAILED\",\"message\":\"Invalid API key.\"}");
			while (refusing.IsListening) {
				try {
					HttpListenerContext ctx = refusing.GetContext();
					ctx.Response.OutputStream.Write(answer, 0, answer.Length);
					ctx.Response.Close();
				} catch (HttpListenerException) {
				}
			}
		}) { IsBackground = true }.Start();
		// Setting this before NewPlayer makes the start-up time request reach the refusing
		// listener.
		Environment.SetEnvironmentVariable("WWW_SERVER", url);
		Play.NewPlayer();
		Play.Do("wait 0.1");
		// A refused answer must leave the success flag false while the clock still follows the
		// device within a second.
		Assert.False(gm.isSuccessGetServerTime);
		Assert.InRange(gm.GetCurrentTime() - Now, -1, 1);
	}

	[Fact]
	public void DailyBonusOpensOnTheFirstVisitOfADay() {
		Play.ToMain();
		Play.Choose(1);
		Assert.Contains("[popup daily_bonus]", Play.Screen());
		Play.Do("wait 2", "tap PopupDailyBonus OpenCard2", "wait 5");
		string s = Play.Screen();
		// Reads the amounts shown on the opened second card. A new player starts with 500 coins,
		// so the coin total must be 500 plus the shown coins, and the ticket total must equal the
		// shown count.
		int coin = int.Parse(Regex.Match(s, @"coinLabel2: X (\d+)").Groups[1].Value);
		int ticket = int.Parse(Regex.Match(s, @"ticketLabel2: X (\d+)").Groups[1].Value);
		Assert.Equal(500 + coin, gm.playerData.coin);
		Assert.Equal(ticket, gm.playerData.ticket);
		Play.Do("tap PopupDailyBonus Close", "wait 2");
		Assert.DoesNotContain("daily_bonus", Play.Screen());
		Play.Do("quit");
		// After quitting and restarting on the same day, no popup may be open once loading
		// settles.
		Play.Restart();
		Play.Do("wait 10");
		Assert.Null(UIManager.Instance.GetCurrentPopup());
	}

	[Fact]
	public void DailyBonusComesBackTheNextDayAndYesterdaysTicketsLapse() {
		Play.ToMain();
		Play.Choose(1);
		Play.Do("wait 2", "tap PopupDailyBonus OpenCard1", "wait 5");
		long coin = gm.playerData.coin;
		// A second card on the same day grants no coins, and ticketBonusDay records today as the
		// day the bonus was taken.
		Play.Do("tap PopupDailyBonus OpenCard3", "wait 5");
		Assert.Equal(coin, gm.playerData.coin);
		Assert.Equal(gm.GetToday(), gm.playerData.ticketBonusDay);
		// Two leftover tickets, then the clock moves forward 86400 seconds (one day). Returning to
		// main must zero the tickets and reopen the bonus.
		gm.playerData.ticket = 2;
		gm.SetCurrentTime(gm.GetCurrentTime() + 86400);
		Play.Do("tap PopupDailyBonus Close", "wait 2");
		gm.GoMain();
		Play.Do("wait 3");
		Assert.Equal(0, gm.playerData.ticket);
		Assert.Contains("[popup daily_bonus]", Play.Screen());
	}

	[Fact]
	public void PromotionOpensTheAppsUrlAndItsRewardComesOnceOnResume() {
		Play.ToMain();
		OpenPromotion();
		string s = Play.Screen();
		Assert.Contains("nameLabel: Zombie Road", s);
		Assert.Contains("nameLabel: Moon Miner", s);
		Assert.Contains("nameLabel: Sky Hopper", s);
		// Every list item must have loaded its icon texture.
		Assert.All(UnityEngine.Object.FindObjectsOfType<PromotionListItem>(), i => Assert.NotNull(i.iconTexture.mainTexture));
		// Console output is captured during the tap because the opened URL is observable only as a
		// logged line. The previous writer is restored in finally even if the tap throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			Play.Do("tap apps/1 ClickItem", "wait 0.1");
		} finally {
			Console.SetOut(console);
		}
		Assert.Contains("Application.OpenURL: http://apps.example.com/moonminer", log.ToString());
		long coin = gm.playerData.coin;
		// The first resume after leaving for the app grants 100 coins, and a second resume must
		// add nothing, so the reward is paid once.
		Play.Do("resume", "wait 1");
		Assert.Equal(coin + 100, gm.playerData.coin);
		Play.Do("resume", "wait 1");
		Assert.Equal(coin + 100, gm.playerData.coin);
		// Started again before coming back, the reward waits for the player data and comes on resume.
		Play.Do("tap apps/2 ClickItem", "wait 0.1", "quit");
		Play.Restart();
		Play.Do("wait 10");
		coin = gm.playerData.coin;
		Play.Do("resume", "wait 1");
		// The third entry's reward is 200 coins, paid on the first resume after the restart.
		Assert.Equal(coin + 200, gm.playerData.coin);
	}

	[Fact]
	public void TheAdEntryGrantsTenCoinsThenShowsTheCooldown() {
		Play.ToMain();
		OpenPromotion();
		long coin = gm.playerData.coin;
		// Entry 0 pays 10 coins immediately and stores the current game time in PlayerPrefs as the
		// start of the cooldown.
		Play.Do("tap apps/0 ClickItem");
		Assert.Equal(coin + 10, gm.playerData.coin);
		Assert.Equal(gm.GetCurrentTime().ToString(), PlayerPrefs.GetString("ViewAdvertiseTime"));
		Play.Do("wait 60", "tap apps/0 ClickItem");
		Assert.Equal(coin + 10, gm.playerData.coin);
		// With a three-hour cooldown, tapping 60 seconds later shows 02:59:0x. The waits to close
		// and reopen bring it to 02:58:5x.
		Assert.Contains("Next video in 02:59:0", Play.Screen());
		Play.Do("tap PopupPromotion Close", "wait 1");
		OpenPromotion();
		Assert.Contains("descLabel: Next video in 02:58:5", Play.Screen());
		// Backdating the stored time by exactly three hours ends the cooldown, so the next tap
		// pays another 10.
		PlayerPrefs.SetString("ViewAdvertiseTime", (gm.GetCurrentTime() - 3 * 3600).ToString());
		Play.Do("tap apps/0 ClickItem");
		Assert.Equal(coin + 20, gm.playerData.coin);
	}

	[Fact]
	public void WithoutTheServerTheClockIsTheDevicesAndNoDailyBonusOrAppListComes() {
		Environment.SetEnvironmentVariable("WWW_SERVER", Play.Offline);
		Play.ToMain();
		Assert.False(gm.isSuccessGetServerTime);
		// The allowed range is one-sided: from 0 to 12 seconds ahead of the test's own clock.
		Assert.InRange(gm.GetCurrentTime() - Now, 0, 12);
		Play.Choose(1);
		// No daily bonus popup opens, and the promotion list shows none of the server's apps.
		Assert.Null(UIManager.Instance.GetCurrentPopup());
		OpenPromotion();
		Assert.DoesNotContain("nameLabel: Zombie Road", Play.Screen());
	}
}
