// Stand-in for the Android Native plugin's Google Play Games services (sign-in, achievements,
// leaderboards): a local player signs in on the next frame; everything is kept in memory and
// answered from what was stored; the achievements UI is a log line of what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GP_ConnectionResultCode { SUCCESS }
public enum GPAchievementState { STATE_REVEALED, STATE_UNLOCKED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayResult {
	public bool isSuccess;
	public string message;

	public GooglePlayResult(bool isSuccess, string message) {
		this.isSuccess = isSuccess;
		this.message = message;
	}
}

public class GooglePlayConnectionResult {
	public bool IsSuccess;
	public GP_ConnectionResultCode code;
}

public class GooglePlayerTemplate {
	public string playerId;
	public string name;
}

public class GPAchievement {
	public string id;
	public string name;
	public GPAchievementState state;
	public int currentSteps;
}

public class GPScore {
	public string playerId;
	public int rank;
	public long score;
}

public class GPLeaderBoard {
	Dictionary<string, List<GPScore>> lists = new Dictionary<string, List<GPScore>>();

	public List<GPScore> GetScoresList(GPBoardTimeSpan span, GPCollectionType collection) {
		List<GPScore> list;
		return lists.TryGetValue(span + "_" + collection, out list) ? list : new List<GPScore>();
	}

	internal void SetScoresList(GPBoardTimeSpan span, GPCollectionType collection, List<GPScore> list) {
		lists[span + "_" + collection] = list;
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	public const string PLAYER_CONNECTED = "player_connected";
	public const string PLAYER_DISCONNECTED = "player_disconnected";

	public static GPConnectionState state { get; private set; }
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public void connect() {
		if (state != GPConnectionState.STATE_DISCONNECTED) {
			return;
		}
		state = GPConnectionState.STATE_CONNECTING;
		Later(() => {
			// Sign-in here takes the OS user name as id and name and always succeeds, with no
			// account chooser.
			GooglePlayManager.instance.SignIn(Environment.UserName, Environment.UserName);
			state = GPConnectionState.STATE_CONNECTED;
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true, code = GP_ConnectionResultCode.SUCCESS });
			dispatchEvent(PLAYER_CONNECTED);
		});
	}

	void OnDestroy() {
		state = GPConnectionState.STATE_DISCONNECTED;
		ActionConnectionResultReceived = null;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	public const string ACHIEVEMENT_UPDATED = "achievement_updated";
	public const string SCORE_SUBMITED = "score_submited";
	public const string SCORE_REQUEST_RECEIVED = "score_request_received";
	public const string ACHIEVEMENTS_LOADED = "achievements_loaded";

	/// <summary>
	/// These two events are never raised in this stub; the plugin raises them when a token or the
	/// device accounts load.
	/// </summary>
	public static event Action<string> ActionOAuthTokenLoaded;
	public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;

	public GooglePlayerTemplate player;
	public Dictionary<string, GooglePlayerTemplate> players = new Dictionary<string, GooglePlayerTemplate>();
	public List<string> deviceGoogleAccountList = new List<string>();
	public List<GPAchievement> achievements = new List<GPAchievement>();
	public int achievementsUIShown;
	// leaderboard id -> player id -> best submitted score
	public Dictionary<string, Dictionary<string, long>> scores = new Dictionary<string, Dictionary<string, long>>();
	Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	internal void SignIn(string playerId, string name) {
		player = new GooglePlayerTemplate { playerId = playerId, name = name };
		players[playerId] = player;
	}

	public void ShowAchievementsUI() {
		achievementsUIShown++;
		Debug.Log("Achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => a.id + " " + a.state + " " + a.currentSteps))));
	}

	/// <summary>
	/// Nothing is fetched here, so the list holds only ids the game has touched.
	/// </summary>
	public void LoadAchievements() {
		Later(() => dispatchEvent(ACHIEVEMENTS_LOADED, new GooglePlayResult(true, "achievements loaded")));
	}

	public GPAchievement GetAchievement(string id) {
		GPAchievement a = achievements.Find(x => x.id == id);
		if (a == null) {
			a = new GPAchievement { id = id, name = id, state = GPAchievementState.STATE_REVEALED };
			achievements.Add(a);
		}
		return a;
	}

	public void UnlockAchievementById(string id) {
		GetAchievement(id).state = GPAchievementState.STATE_UNLOCKED;
		Later(() => dispatchEvent(ACHIEVEMENT_UPDATED, new GooglePlayResult(true, id)));
	}

	/// <summary>
	/// Steps only add up here and there is no total; Google Play unlocks an incremental achievement
	/// once its steps reach the total.
	/// </summary>
	public void IncrementAchievementById(string id, int steps) {
		GetAchievement(id).currentSteps += steps;
		Later(() => dispatchEvent(ACHIEVEMENT_UPDATED, new GooglePlayResult(true, id)));
	}

	public void SubmitScoreById(string leaderboardId, long score) {
		Dictionary<string, long> board;
		if (!scores.TryGetValue(leaderboardId, out board)) {
			board = new Dictionary<string, long>();
			scores[leaderboardId] = board;
		}
		long best;
		if (!board.TryGetValue(player.playerId, out best) || score > best) {
			board[player.playerId] = score;
		}
		Later(() => dispatchEvent(SCORE_SUBMITED, new GooglePlayResult(true, leaderboardId)));
	}

	public GPLeaderBoard GetLeaderBoard(string id) {
		GPLeaderBoard board;
		if (!boards.TryGetValue(id, out board)) {
			board = new GPLeaderBoard();
			boards[id] = board;
		}
		return board;
	}

	public void RemoveLeaderboard(string id) {
		boards.Remove(id);
	}

	public void LoadTopScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults) {
		Later(() => Answer(id, span, collection, Ranked(id).Take(maxResults).ToList()));
	}

	public void LoadPlayerCenteredScores(string id, GPBoardTimeSpan span, GPCollectionType collection, int maxResults) {
		Later(() => {
			List<GPScore> ranked = Ranked(id);
			int mine = ranked.FindIndex(s => s.playerId == player.playerId);
			List<GPScore> list = new List<GPScore>();
			if (mine >= 0) {
				int from = Math.Max(0, Math.Min(mine - (maxResults - 1) / 2, ranked.Count - maxResults));
				list = ranked.Skip(from).Take(maxResults).ToList();
			}
			Answer(id, span, collection, list);
		});
	}

	List<GPScore> Ranked(string id) {
		Dictionary<string, long> board;
		if (!scores.TryGetValue(id, out board)) {
			return new List<GPScore>();
		}
		List<GPScore> ranked = board.OrderByDescending(p => p.Value).Select(p => new GPScore { playerId = p.Key, score = p.Value }).ToList();
		for (int i = 0; i < ranked.Count; i++) {
			ranked[i].rank = i + 1;
		}
		return ranked;
	}

	void Answer(string id, GPBoardTimeSpan span, GPCollectionType collection, List<GPScore> list) {
		GetLeaderBoard(id).SetScoresList(span, collection, list);
		dispatchEvent(SCORE_REQUEST_RECEIVED, new GooglePlayResult(true, id));
	}
}
