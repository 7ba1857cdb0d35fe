/*
 * Fills a car info popup from a CarData and hands off to the car shop when buy is pressed. A car
 * with a non-empty upgradeCost list shows one unlimited-period price. Any other car shows a
 * warning and three period and price rows, and the buy button is hidden once the car is owned.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using JsonFx.Json;
using Tapjoy;
using UnityEngine;

public class PopupCarInfo : Popup
{
	public UILabel nameLabel;
	public UILabel descLabel1;
	public UILabel descLabel2;
	public UILabel periodLabel1;
	public UILabel periodLabel2;
	public UILabel periodLabel3;
	public UILabel btnBuyLabel;
	public GameObject periodObj1;
	public GameObject periodObj2;
	public GameObject periodObj3;
	public GameObject btnBuyObj;
	private CarData thisData;

	public void SetData(CarData data)
	{
		thisData = data;
		nameLabel.text = data.carName;
		descLabel2.text = GameManager.Instance.GetTextKey("car_desc_id" + data.carId);
		btnBuyLabel.text = GameManager.Instance.GetTextKey("buy");
		
		if(data.upgradeCost != null && data.upgradeCost.Count > 0)
		{
			descLabel1.text = string.Empty;
			periodObj1.SetActive(false);
			periodObj2.SetActive(true);
			periodObj3.SetActive(false);
			periodLabel2.text = GameManager.Instance.GetTextKey("infinite") + " " + string.Format("{0:n0}", data.price);
		}
		else
		{
			descLabel1.text = GameManager.Instance.GetTextKey("special_car_warning");
			periodObj1.SetActive(true);
			periodObj2.SetActive(true);
			periodObj3.SetActive(true);
			// A period of 0 shows the "infinite" text. For example, period 7 and cost 12000 give
			// "7" + day text + " 12,000", with the group separator taken from the current culture.
			periodLabel1.text = GetDayString(data.salesCost1_period) + " " + string.Format("{0:n0}", data.salesCost1_cost);
			periodLabel2.text = GetDayString(data.salesCost2_period) + " " + string.Format("{0:n0}", data.salesCost2_cost);
			periodLabel3.text = GetDayString(data.salesCost3_period) + " " + string.Format("{0:n0}", data.salesCost3_cost);
		}
		btnBuyObj.SetActive(!data.own);
	}
	
	private string GetDayString(int day)
	{
		if(day == 0) return GameManager.Instance.GetTextKey("infinite");
		return  day.ToString() + GameManager.Instance.GetTextKey("day");
	}
	
	public void ClickBuy()
	{
		// Close may do nothing while the slide-in is running, but the shop opens either way.
		Close();
		UIManager.Instance.OpenCarShop(thisData);
	}
}
