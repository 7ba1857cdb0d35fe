/*
 * List row for one city in the ranking popup. It shows the localized city name, reports clicks to
 * PopupRanking and colors the name by focus on top of the base focus handling.
 */
using UnityEngine;

public class RankingCityListItem : ListItem {
	
	public UILabel	rankingName;
	
	CityRankingData	thisData;
	
	public Color	focusColor;
	public Color normalColor;
	
	public CityRankingData GetData()
	{
		return thisData;
	}
	
	public void SetData(CityRankingData data)
	{
		thisData = data;
		rankingName.text = GameManager.Instance.GetTextKey(data.name);
	}
	
	public void ClickCity()
	{
		UIManager.Instance.GetCurrentPopup().GetComponent<PopupRanking>().CityClick(thisData);
	}
	
	public override void SetFocus(bool focus)
	{
		base.SetFocus(focus);
		rankingName.color = focus ? focusColor : normalColor;
	}
	
}
