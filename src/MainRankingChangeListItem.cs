/*
 * Shows a city's current rank with an arrow and its change since the previous rank, then places
 * the change label 20 units right of the printed rank.
 */
using UnityEngine;

public class MainRankingChangeListItem : MonoBehaviour 
{
	public UILabel	cityNameLabel;
	public UISprite	arrowSprite;
	public UILabel	rankLabel;
	public UILabel	rankChangeLabel;
	
	public void SetData(RankingChangeData data)
	{
		cityNameLabel.text = GameManager.Instance.GetTextKey(data.cityName);
		rankLabel.text = data.currentRank.ToString();
		
		rankLabel.MakePixelPerfect();
		
		// A previous rank of 0 means the city was unranked, so it shows NEW. Otherwise a move from
		// 5 to 3 gives rise and (+2), while equal ranks fall through to drop and (-0).
		if(data.preRank == 0 && data.currentRank > 0)
		{
			rankChangeLabel.text = "(NEW)";
			arrowSprite.spriteName = "rise";
		}else
		{
			arrowSprite.spriteName = data.preRank > data.currentRank ? "rise" : "drop";
			rankChangeLabel.text = data.preRank > data.currentRank ? "(+" + (data.preRank - data.currentRank).ToString() + ")" : "(-" + (data.currentRank - data.preRank).ToString() + ")"; 
			
		}
		Vector3 pos = rankChangeLabel.transform.localPosition;
		
		rankChangeLabel.transform.localPosition = new Vector3(rankLabel.transform.localPosition.x +  rankLabel.printedSize.x + 20, pos.y, pos.z);
	}
}
