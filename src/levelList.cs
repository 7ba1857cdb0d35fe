/*
 * City, city ranking and text records. Each TextContents pairs one key with its text in four
 * languages, and any language missing from the source stays null.
 */
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;


public class CityData {
    public int id;
    public bool own;
	public int price;
	public string name;
    public string texture;
	public float reduce_time;
	public List<int> view_zombie;
	public List<int> bg;
}

public class CityRankingList {
	public List<CityRankingData> cityRankingList;
}

public class CityRankingData {
	public int id;
	public int mode;
	public int cityId;
	public string leaderboardId;
	public string leaderboardId_ios;
	public string name;
	public int type;
}

public class Text {
	public List<TextContents> text;
}

public class TextContents {
	public string key;
	public string text_en;
	public string text_kr;
	public string text_jp;
	public string text_INA;
}
