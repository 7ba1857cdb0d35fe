/*
 * Shows city leaderboards. Init fills the city tabs and the player's name, flag and picture, then
 * selects a default city. CityClick highlights the chosen tab, requests its top scores unless in
 * test mode, and refreshes the player's own record and rank. ReceiveRanking then clears the list,
 * rebuilds it with at most 25 rows and closes the loading indicator.
 */
using UnityEngine;

public class PopupRanking : Popup
{
	public UIDraggablePanel2 listPanel;
	
	public UILabel rankNumLabel;
	public UISprite rankingNumSprite;
	public UITexture myPic;
	public UISprite myTypeSprite;
	public UILabel myNameLabel;
	public UILabel myRecordLabel;
	public UISprite myLocaleSprite;
	
	public RankingCityListItem[] cityItems;

	/// <summary>
	/// The city selected last; SetMyRank and each list row read it.
	/// </summary>
	private CityRankingData currentCityRankingData;

    public override void Close()
    {
        base.Close();
    }

	public void CityClick(CityRankingData cityData)
	{
		currentCityRankingData = cityData;

		for (int i=0; i<cityItems.Length; i++)
		{
			// Only the item whose data equals cityData is focused; all others lose focus.
			cityItems[i].SetFocus((cityItems[i].GetData() == cityData));
		}

		if (!GameManager.Instance.isTestMode)
		{
			CallRankingData(cityData.leaderboardId);
		}

		SetMyRank();
	}

	public override void Init ()
	{
		base.Init ();
		for(int i=0; i<cityItems.Length; i++)
		{
			// Tabs take entries starting at index 1, so cityRankingDatas needs at least
			// cityItems.Length + 1 entries.
			cityItems[i].SetData(GameManager.Instance.cityRankingDatas[i+1]);
		}
		
		myNameLabel.text = GameManager.Instance.playerData.name;
		myLocaleSprite.spriteName = ((LocaleKey)GameManager.Instance.playerData.flag).ToString();
        // A loaded player picture wins. Otherwise the job type picks both the default picture and
        // the job icon, and other job values set neither.
        if (GameManager.Instance.playerPic != null)
        {
			myPic.mainTexture = GameManager.Instance.playerPic;
        }
        else
        {
			switch((JobType)GameManager.Instance.playerData.type)
			{
			case JobType.MECHANIC:
				myTypeSprite.spriteName = "icon_color_mechanic";
				myPic.mainTexture = MainManager.Instance.mechanicPic;
				break;
			case JobType.SHOOTER:
			myTypeSprite.spriteName = "icon_color_shooter";
			myPic.mainTexture = MainManager.Instance.shooterPic;
				break;
			case JobType.CRAZY:
			myTypeSprite.spriteName = "icon_color_crazy";
			myPic.mainTexture = MainManager.Instance.crazyPic;
				break;
			}
        }
		
		// Selecting city index 3 through CityClick also loads its leaderboard and the player's
		// rank.
		CityClick(GameManager.Instance.cityRankingDatas[3]);
	}
	
	public override void Start ()
	{
		
		base.Start ();
	}

	private void SetMyRank()
	{
		// Records are keyed by the city id as a string. Type 0 shows metres, any other type shows
		// kills, and a missing record shows 0.
		if (GameManager.Instance.playerData.record.ContainsKey(currentCityRankingData.id.ToString()))
		{
			myRecordLabel.text = currentCityRankingData.type == 0 ? string.Format("{0:n0}",GameManager.Instance.playerData.record[currentCityRankingData.id.ToString()]) + " m" : string.Format("{0:n0}",GameManager.Instance.playerData.record[currentCityRankingData.id.ToString()]) + " Kill";
		}
		else
		{
			myRecordLabel.text = currentCityRankingData.type == 0 ? "0 m" : "0 Kill";
		}
		
		
		int rank = MainManager.Instance.GetMyRank(currentCityRankingData.id);
		// Ranks 1 to 3 get gold, silver and bronze borders; any other value, including 0, gets the
		// normal one.
		switch (rank)
		{
		case 1:
			rankingNumSprite.spriteName = "border_rank_gold";
			break;
		case 2:
			rankingNumSprite.spriteName = "border_rank_silver";
			break;
		case 3:
			rankingNumSprite.spriteName = "border_rank_bronze";
			break;
		default:
			rankingNumSprite.spriteName = "border_rank_normal";	
			break;
		}
		rankNumLabel.text = string.Format("{0:n0}",rank);
	}
	
	
	private void CallRankingData(string leaderboardId)
	{
		// Without a Google Play connection there is no request and no loading indicator, and the
		// current list stays.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			UIManager.Instance.OpenLoadingSmall();
			GPGSManager.Instance.LoadTopScoreList(leaderboardId, ReceiveRanking);
        }
        
	}
	
	private void ReceiveRanking(System.Collections.Generic.List<RankingData> data)
	{
		RemoveRankingItem();
		SetList(data);
		UIManager.Instance.CloseLoading();
	}

	private void RemoveRankingItem()
	{
        listPanel.RemoveAll();
	}
	
	public void SetList(System.Collections.Generic.List<RankingData> data)
	{
        // Only the first 25 entries get rows; with 40 entries, indexes 0 to 24 are shown.
        listPanel.Init(data.Count > 25 ? 25 : data.Count,
                       (UIListItem item, int index) =>
                       {
                           item.Target.GetComponent<RankingListItem>().SetData(data[index], (RankingType)currentCityRankingData.type);
                       });
    }


}
