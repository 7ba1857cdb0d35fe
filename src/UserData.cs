/*
 * Player state records. UserData's constructor gives a new player fixed starting values, and
 * RankingChangeData and UserCarLevelData are flat companions.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class RankingChangeData {
	public	int		id;
	public	string	cityName;
	public	int		preRank;
	public	int		currentRank;
}

public class UserData {
	public string userId;
	public string name;
	public string platformId;
	public bool isAdFree;
	public int type;
	public Dictionary<string, int> ranking;

	public long nextKeyRegenTime;
	public string ticketBonusDay;
	public int ticket;
	public long goldKeyFinishTime;

	public int currentCar;
	public int flag;
	public int key;
	public long coin;
	public List<int> hasCar;
	public Dictionary<string, long>	hasCarFinish;
	public List<int> hasCity;
	public string dailyPlayDay;
	public Dictionary<string, Dictionary<string, int>> carLevel;
	public Dictionary<string, int> record;
	public Dictionary<string, long> hasItem;

	// InApp 결제를 위한 변수들.
	public bool first;

	/// <summary>
	/// A new UserData starts with key 50, coin 500, car 2 and city 1 owned, and empty ranking,
	/// carLevel, record, hasItem and hasCarFinish dictionaries. ticket, ids and times stay at 0 or
	/// null.
	/// </summary>
	public UserData() {
		ranking = new Dictionary<string, int>();

		key = 50;
		coin = 500L;

        hasCar = new List<int>() { 2 };
		hasCarFinish = new Dictionary<string, long>();

        hasCity = new List<int>() { 1 };

		carLevel = new Dictionary<string, Dictionary<string, int>>();
		record = new Dictionary<string, int>();
		hasItem = new Dictionary<string, long>();
	}
}

public class UserCarLevelData {
	public	int						carId		= 0;
	/// <summary>
	/// Initialized inline, so stat is empty rather than null on each new instance.
	/// </summary>
	public	Dictionary<string, int>	stat		= new Dictionary<string, int>();
}
