/*
 * Shows the purchase options for one car and turns a button press into a GameManager.BuyCar call.
 * Cars with a non-empty upgradeCost get a single unlimited-period button priced at price. Other
 * cars get three period buttons. CheckSaleCar decides whether these are plain buttons or sale
 * buttons that show the normal price next to the SALE_A or SALE_B price. SetData stores the car
 * and sale type that the click handlers read later, so it must run before any button is pressed.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using JsonFx.Json;
using Tapjoy;
using UnityEngine;

public class PopupCarShop : Popup
{
	public UILabel nameLabel;
	public UILabel descLabel;
	public UILabel periodLabel1;
	public UILabel periodLabel2;
	public UILabel periodLabel3;
	public GameObject btnBuy1;
	public GameObject btnBuy2;
	public GameObject btnBuy3;
	public UILabel cost1;
	public UILabel cost2;
	public UILabel cost3;
	public GameObject btnBuySale1;
	public GameObject btnBuySale2;
	public GameObject btnBuySale3;
	public UILabel costNormal1;
	public UILabel costNormal2;
	public UILabel costNormal3;
	public UILabel costSale1;
	public UILabel costSale2;
	public UILabel costSale3;
	public GameObject periodObj1;
	public GameObject periodObj2;
	public GameObject periodObj3;
	/// <summary>
	/// Set by SetData only for cars without upgrades. ClickBuySale* uses the _sale_a prices when it
	/// is SALE_A and the _sale_b prices otherwise.
	/// </summary>
	private CarSaleType saleType;
	private CarData thisData;
	
	/// <summary>
	/// A period of 0 means unlimited and shows the "infinite" text instead of a day count.
	/// </summary>
	private string GetDayString(int day)
	{
		if(day == 0) return GameManager.Instance.GetTextKey("infinite");
		return  day.ToString() + GameManager.Instance.GetTextKey("day");
	}
	
	public void SetData(CarData data)
	{
		thisData = data;
		nameLabel.text = data.carName;
		
		// The same test is repeated in ClickBuy1, so the purchase made always matches the layout
		// shown here.
		if(data.upgradeCost != null && data.upgradeCost.Count > 0)
		{
			descLabel.text = GameManager.Instance.GetTextKey("car_desc_id" + data.carId);
			btnBuy1.SetActive(true);
			btnBuy2.SetActive(false);
			btnBuy3.SetActive(false);
			btnBuySale1.SetActive(false);
			btnBuySale2.SetActive(false);
			btnBuySale3.SetActive(false);
			periodObj1.SetActive(true);
			periodObj2.SetActive(false);
			periodObj3.SetActive(false);
			periodLabel1.text = GameManager.Instance.GetTextKey("infinite");
			// Only the first slot is used here, showing the car's plain price.
			cost1.text = string.Format("{0:n0}", data.price);
		}
		else
		{
			descLabel.text = GameManager.Instance.GetTextKey("special_car_warning");
			periodLabel1.text = GetDayString(data.salesCost1_period);
			periodLabel2.text = GetDayString(data.salesCost2_period);
			periodLabel3.text = GetDayString(data.salesCost3_period);
			// Only SALE_A and SALE_B switch to sale buttons. Any other value falls to default and
			// shows the normal costs.
			saleType = GameManager.Instance.CheckSaleCar(data);
			switch(saleType)
			{
				case CarSaleType.SALE_A:
					btnBuy1.SetActive(false);
					btnBuy2.SetActive(false);
					btnBuy3.SetActive(false);
					btnBuySale1.SetActive(true);
					btnBuySale2.SetActive(true);
					btnBuySale3.SetActive(true);
					costNormal1.text = string.Format("{0:n0}", data.salesCost1_cost);
					costNormal2.text = string.Format("{0:n0}", data.salesCost2_cost);
					costNormal3.text = string.Format("{0:n0}", data.salesCost3_cost);
					costSale1.text = string.Format("{0:n0}", data.salesCost1_sale_a);
					costSale2.text = string.Format("{0:n0}", data.salesCost2_sale_a);
					costSale3.text = string.Format("{0:n0}", data.salesCost3_sale_a);
					break;
				case CarSaleType.SALE_B:
					btnBuy1.SetActive(false);
					btnBuy2.SetActive(false);
					btnBuy3.SetActive(false);
					btnBuySale1.SetActive(true);
					btnBuySale2.SetActive(true);
					btnBuySale3.SetActive(true);
					costNormal1.text = string.Format("{0:n0}", data.salesCost1_cost);
					costNormal2.text = string.Format("{0:n0}", data.salesCost2_cost);
					costNormal3.text = string.Format("{0:n0}", data.salesCost3_cost);
					costSale1.text = string.Format("{0:n0}", data.salesCost1_sale_b);
					costSale2.text = string.Format("{0:n0}", data.salesCost2_sale_b);
					costSale3.text = string.Format("{0:n0}", data.salesCost3_sale_b);
					break;
				default:
			        btnBuy1.SetActive(true);
			        btnBuy2.SetActive(true);
			        btnBuy3.SetActive(true);
					btnBuySale1.SetActive(false);
					btnBuySale2.SetActive(false);
					btnBuySale3.SetActive(false);
		        	cost1.text = string.Format("{0:n0}", data.salesCost1_cost);
		        	cost2.text = string.Format("{0:n0}", data.salesCost2_cost);
		        	cost3.text = string.Format("{0:n0}", data.salesCost3_cost);
					break;
			}
		}
	}
    
    /// <summary>
    /// Button 1 serves both layouts. Upgradeable cars are bought by id alone, while other cars pass
    /// the first period's normal cost and length.
    /// </summary>
    public void ClickBuy1()
    {
    	// Every handler starts the slide-out first. BuyCar runs even if Close does nothing.
    	Close();
		if(thisData.upgradeCost != null && thisData.upgradeCost.Count > 0)
    		GameManager.Instance.BuyCar(thisData.carId);
    	else GameManager.Instance.BuyCar(thisData.carId, thisData.salesCost1_cost, thisData.salesCost1_period);
    }
    
    public void ClickBuy2()
    {
    	Close();
   		GameManager.Instance.BuyCar(thisData.carId, thisData.salesCost2_cost, thisData.salesCost2_period);
    }
    
    public void ClickBuy3()
    {
    	Close();
   		GameManager.Instance.BuyCar(thisData.carId, thisData.salesCost3_cost, thisData.salesCost3_period);
    }
    
    /// <summary>
    /// The sale price is chosen from saleType as SetData stored it. The period length is the same
    /// as on the plain button.
    /// </summary>
    public void ClickBuySale1()
    {
    	Close();
    	GameManager.Instance.BuyCar(thisData.carId,saleType== CarSaleType.SALE_A ? thisData.salesCost1_sale_a : thisData.salesCost1_sale_b, thisData.salesCost1_period);
    }
    
    public void ClickBuySale2()
    {
    	Close();
		GameManager.Instance.BuyCar(thisData.carId, saleType== CarSaleType.SALE_A ? thisData.salesCost2_sale_a : thisData.salesCost2_sale_b, thisData.salesCost2_period);
    }
    
    public void ClickBuySale3()
    {
    	Close();
		GameManager.Instance.BuyCar(thisData.carId, saleType== CarSaleType.SALE_A ? thisData.salesCost3_sale_a : thisData.salesCost3_sale_b, thisData.salesCost3_period);
    }
}
