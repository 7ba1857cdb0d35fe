/*
 * Containers for game-wide tables and flat records: GameModelData gathers the city, coin, car, car
 * item and bonus spin lists, and the ranking and challenge records stand alone.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class GameModelData {
	public List<CityData> cityList;
	public List<ShopCoinData> coinList;
	public List<CarData> carList;
	public List<ShopItemData> carItemList;
	public List<BonusSpinData> bonusSpinList;
}

public class BonusSpinData {
	public int bonusSpinId;
	public int coin_amount;
	public int ticket_amount;
	/// <summary>
	/// A plain int, with no range or total across entries enforced here.
	/// </summary>
	public int probability;
}

public class RankingData {

	public int rank;
	public string id;
	public string name;
	public int score;
	public int type;
	public string flag;
}

public class ChallengeList {
	public List<ChallengeData> challengeList;
}

public class ChallengeData {
	public int id;
	public int type;
	public string challengeId;
	public string challengeId_ios;
	public int amount;
}
