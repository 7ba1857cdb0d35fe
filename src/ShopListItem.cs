/*
 * Configures one shop row from a ShopItemData. The item type, and for coins the global bonus flag,
 * decide which of the coin, bonus, key or description layouts is shown and which labels are
 * filled, while the ad layout stays hidden in every handled case. Each layout has its own labels,
 * so the cost lands in one of costLabel1 to costLabel4 depending on the branch. The bonus layout
 * also starts a looping bounce of the bonus mark.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class ShopListItem : ListItem {
	
	public UISprite	iconSprite;
	
	public GameObject	coinObj;
	public GameObject	coinBonusObj;
	public GameObject	keyObj;
	public GameObject	descObj;
	public GameObject	adObj;
	
	public UILabel	coinLabel1;
	public UILabel	coinBonusLabel1;
	
	public UILabel	coinLabel2;
	public UILabel	coinBonusLabel2;
	
	public UILabel	coinLabel3;
	public UILabel	coinBonusLabel3;
	
	public UILabel keyNameLabel;
	
	public UILabel	costLabel4;
	
	public UILabel	itemNameLabel;
	public UILabel	itemDescLabel;
	
	public UILabel	adItemNameLabel;
	
	public	UILabel		costLabel1;
	public	UILabel		costLabel2;
	public	UILabel		costLabel3;
	public	UILabel		costLabel5;
	
	ShopItemData thisData;
	
	public Transform bonusMark;
	
	public float bonusStartPos = -10f;
	public float bonusMoveAmount = 20f;
	public float bonusMoveDuraion = 0.5f;
	
	public void SetData(ShopItemData data)
	{
		thisData = data;
		switch(data.shopItemType)
		{
		case ShopItemType.COIN:
			descObj.SetActive(false);
			if(GameManager.Instance.isCoinBonus)
			{
				keyObj.SetActive(false);
				coinObj.SetActive(false);
				coinBonusObj.SetActive(true);
				adObj.SetActive(false);
				
				// The bonus layout shows the base amount and the bonus amount separately, both
				// grouped, so 1000 becomes 1,000.
				coinLabel2.text = string.Format("{0:n0}", data.amount);
				coinBonusLabel2.text = data.desc;
				coinLabel3.text = string.Format("{0:n0}", data.bonus);
				coinBonusLabel3.text = data.desc;				
				
				costLabel2.text = data.cashStr;
				MoveBonusMark();
			}else
			{
				keyObj.SetActive(false);
				coinObj.SetActive(true);
				coinBonusObj.SetActive(false);
				adObj.SetActive(false);
				
				coinLabel1.text = string.Format("{0:n0}", data.amount);
				coinBonusLabel1.text = data.desc;
				
				costLabel1.text = data.cashStr;
			}
			break;
			
		case ShopItemType.KEY:
			
			// A key entry with amount 0 uses the description layout like a car item, while a
			// nonzero amount uses the key layout with only the name and cost.
			if(data.amount == 0)
			{
				coinObj.SetActive(false);
				coinBonusObj.SetActive(false);
				keyObj.SetActive(false);
				descObj.SetActive(true);
				adObj.SetActive(false);
				itemNameLabel.text = data.name;
				itemDescLabel.text = data.desc;
				
				costLabel3.text = data.cashStr;
			}else
			{
				coinObj.SetActive(false);
				coinBonusObj.SetActive(false);
				keyObj.SetActive(true);
				descObj.SetActive(false);
				adObj.SetActive(false);
				
				keyNameLabel.text = data.name;
				
				costLabel4.text = data.cashStr;
			}
			break;
			
		case ShopItemType.CAR_ITEM:
				keyObj.SetActive(false);
				coinObj.SetActive(false);
				coinBonusObj.SetActive(false);
				descObj.SetActive(true);
				adObj.SetActive(false);
				
				itemNameLabel.text = data.name;
				itemDescLabel.text = data.desc;
				
				costLabel3.text = data.cashStr;
			break;
		}
		
		iconSprite.spriteName = data.spriteName;
		iconSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Moves the mark between bonusStartPos and bonusStartPos plus bonusMoveAmount, -10 and 10 by
	/// default, and calls itself on completion. Any position other than exactly the start heads
	/// back to the start, and the loop ends once the GameObject is inactive.
	/// </summary>
	void MoveBonusMark()
	{
		if(!gameObject.activeSelf)
			return;
		 
		HOTween.To(bonusMark, bonusMoveDuraion, new TweenParms().Prop("localPosition", new PlugVector3Y(bonusMark.localPosition.y == bonusStartPos ? bonusStartPos + bonusMoveAmount : bonusStartPos)).Ease(EaseType.Linear).OnComplete(MoveBonusMark));
	}
	
	public void ClickBuy()
	{
		// The purchase is forwarded only when the current popup has a PopupShop component.
		GameObject popup = UIManager.Instance.GetCurrentPopup();
		if(popup != null)
		{
			PopupShop shop = popup.GetComponent<PopupShop>();
			
			if(shop != null)
			{
				shop.BuyItem(thisData);
			}
		}
	}
}
