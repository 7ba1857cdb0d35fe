/*
 * Static car definitions kept as plain records: CarListData wraps a list of CarData, and each
 * CarData carries its per-level upgrade prices as CarUpgradeData entries. No type has logic or a
 * constructor body. Whatever fills them sets the public fields directly, and any field it skips
 * keeps its initializer of zero, false or null.
 */
using System.Collections.Generic;

public class CarListData {
	/// <summary>
	/// Null until assigned, since it has no initializer.
	/// </summary>
	public List<CarData> cars;
}

public class CarData {
	/// <summary>
	/// Defaults to false, and nothing in this type sets it to true.
	/// </summary>
	public bool				own						= false;


	public int					carId						= 0;
	public string				carName					= null;
	public string				carDesc					= null;
	public string				texture					= null;
	public int					frame						= 0;
	public int					carType					= 0;
	public int					carView					= 0;
	public float				hp							= 0.0f;
	public float				windowhp					= 0.0f;
	public float				accel							= 0.0f;
	public float				handling						= 0.0f;
	public float				breaking						= 0.0f;
	public float				duration						= 0.0f;
	public float				maxSpeed						= 0.0f;
	public float				boosterMaxSpeed				= 0.0f;
	public float				maxBooster					= 0.0f;
	public float				boostingTime					= 0.0f;
	public float				flashBooster					= 0.0f;
	public float				handlingLimit					= 0.0f;
	public float				handlingAngleLimit			= 0.0f;



	/// <summary>
	/// Four separate window fields rather than a list, so a fifth would need a new field.
	/// </summary>
	public float				window1						= 0.0f;
	public float				window2						= 0.0f;
	public float				window3						= 0.0f;
	public float				window4						= 0.0f;
	public int					price							= 0;
	public int					stage						= 0;


	// upgrade cost
	public float					upgradeHp					= 0.0f;
	public float					upgradeSpeed				= 0.0f;
	public float					upgradeMaxSpeed			= 0.0f;
	public float					upgradeBoostingMaxSpeed	= 0.0f;
	public float					upgradeBoostingTime		= 0.0f;
	public float					upgradehandlingAngleLimit	= 0.0f;

	/// <summary>
	/// These do not pair one-to-one with the upgrade fields above: there are six upgrade values and
	/// five max values, and maxUpgradeHandling stands against upgradehandlingAngleLimit by name.
	/// </summary>
	public float					maxUpgradeHP				= 0.0f;
	public float					maxUpgradeSpeed			= 0.0f;
	public float					maxUpgradeMaxSpeed			= 0.0f;
	public float					maxUpgradeBoostingTime		= 0.0f;
	public float					maxUpgradeHandling			= 0.0f;

	/// <summary>
	/// Unlike the numeric fields, this list has no initializer and is null until assigned.
	/// </summary>
	public List<CarUpgradeData> 	upgradeCost;

	public float					lightHeight				= 0.0f;
	public float					lightRange				= 0.0f;
	public string				lightColor					= null;
	public float					lightAngle					= 0.0f;
	public float					lightIntensity				= 0.0f;

	public string				sales = null;
	/// <summary>
	/// Three numbered tiers, each with period, cost, sale_a and sale_b, make twelve ints that all
	/// default to 0.
	/// </summary>
	public int					salesCost1_period			= 0;
	public int					salesCost1_cost			= 0;
	public int					salesCost1_sale_a			= 0;
	public int					salesCost1_sale_b			= 0;
	public int					salesCost2_period			= 0;
	public int					salesCost2_cost			= 0;
	public int					salesCost2_sale_a			= 0;
	public int					salesCost2_sale_b			= 0;
	public int					salesCost3_period			= 0;
	public int					salesCost3_cost			= 0;
	public int					salesCost3_sale_a			= 0;
	public int					salesCost3_sale_b			= 0;
}

public class CarUpgradeData {
	public int 					lvl						= 0;
	public int 					cost						= 0;
	public int 					sale_cost						= 0;
}
