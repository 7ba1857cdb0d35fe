/*
 * Fills one ranking row from a RankingData: a medal border for ranks 1 to 3, the picture and name,
 * a job icon, the score text and the flag sprite.
 */
using UnityEngine;

public class RankingListItem : ListItem {
	
	public UISprite	rankingNumSprite;
	public UILabel	rankingNumLabel;
	public UITexture	picTexture;
	public UILabel	nameLabel;
	public UILabel	recordLabel;
	public UISprite	typeSprite;
	public UISprite	localeSprite;
	
	public void SetData(RankingData data, RankingType rankType)
	{
		switch(data.rank)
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
		
		rankingNumLabel.text = data.rank.ToString();
		
		// The player's own row uses the player's picture and name only when a player picture
		// exists. Otherwise the row gets a job placeholder picture and the name from the data.
		if(data.id == GameManager.Instance.playerData.userId && GameManager.Instance.playerPic != null)
		{
			picTexture.mainTexture = GameManager.Instance.playerPic;
			nameLabel.text = GameManager.Instance.playerData.name;
		}else
		{
			switch((JobType)data.type)
			{
			case JobType.MECHANIC:
				picTexture.mainTexture = MainManager.Instance.mechanicPic;
				break;
			case JobType.SHOOTER:
				picTexture.mainTexture = MainManager.Instance.shooterPic;
				break;
			case JobType.CRAZY:
				picTexture.mainTexture = MainManager.Instance.crazyPic;
				break;
			// Unknown job types fall back to the shooter picture.
			default:
				picTexture.mainTexture = MainManager.Instance.shooterPic;
				break;
			}
			nameLabel.text = data.name;
		}
		
		// This switch has no default, so an unknown type leaves the previous icon name in place.
		switch((JobType)data.type)
		{
		case JobType.MECHANIC:
			typeSprite.spriteName = "icon_color_mechanic";		
			break;
		case JobType.SHOOTER:
			typeSprite.spriteName = "icon_color_shooter";		
			break;
		case JobType.CRAZY:
			typeSprite.spriteName = "icon_color_crazy";		
			break;
		}
		
		// Daily rankings show the score as metres, others as kills, both floored and grouped, e.g.
		// 12345 becomes "12,345 m".
		recordLabel.text = rankType == RankingType.DAILY ? string.Format("{0:n0}", Mathf.FloorToInt(data.score)) + " m" : string.Format("{0:n0}", Mathf.FloorToInt(data.score)) + " Kill";
		localeSprite.spriteName = data.flag;
	}
}
