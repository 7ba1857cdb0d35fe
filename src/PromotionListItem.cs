/*
 * Shows one promotion entry. For the ad entry, while no ad view is allowed yet, the description
 * becomes a countdown that SetRemainTime updates once a second.
 */
using UnityEngine;

public class PromotionListItem : ListItem {
	
	public UITexture		iconTexture;
	public UILabel			nameLabel;
	public UILabel			descLabel;
	public UILabel			coinLabel;
	
	PromotionListData	thisData;
	
	int currentRemain;

	public void SetData(PromotionListData data)
	{
		thisData = data;
		
		iconTexture.mainTexture = PromotionProtocol.Instance.GetIconTexture(this, data.icon);
		nameLabel.text = data.name;
		coinLabel.text = PromotionProtocol.rewardCoin.ToString();
		if(data.key == "ad")
		{
			coinLabel.text = PromotionProtocol.adViewRewardCoin.ToString();
			if(!PromotionProtocol.Instance.CheckViewAdvertise())
			{
				currentRemain = PromotionProtocol.Instance.GetAdViewReaminTime();
				SetRemainTime();
				return;
			}
		}
		
		descLabel.text = data.description;
	}
	
	void SetRemainTime()
	{
		
		if(thisData.key != "ad")
			return;
		
		if(currentRemain <= 0)
		{
			descLabel.text = GameManager.Instance.GetTextKey("promotion_ad_description");
			return;
		}
		
		// The value is decremented before it is shown, so a remain of 10 shows 9 first. At 0 the
		// normal ad description replaces the countdown and rescheduling stops.
		currentRemain--;
		
		descLabel.text = string.Format(GameManager.Instance.GetTextKey("promotion_ad_remain"), GameManager.Instance.GetHourSecString(currentRemain));
		this.Invoke("SetRemainTime", 1.0f);
	}

	
	public void SetTexture(Texture2D texture, string url)
	{
		// A loaded texture is applied only when its url matches this row's icon url, so a texture
		// for another entry is ignored.
		if(thisData.icon == url)
		{
			iconTexture.mainTexture = texture;
		}
	}
	
	public void ClickItem()
	{
		PromotionProtocol.Instance.Click(thisData.key);
	}
}
