/*
 * Shop records with no logic: ShopData wraps the coin packs, and ShopItemData describes one entry
 * through display strings, amounts and a ShopItemType.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopData {
	public	List<ShopCoinData>		coinList;
}

public class ShopCoinData {
	public	int coin;
	public	int bonus;
	public	string				googleplayId;
	public	string				appstoreId;
	public	string				facebookId;
	public	string				tStoreId;
}

public class ShopItemData {
	public string id;
	public string type;
	public string spriteName;
	public string name;
	public string desc;
	public bool isCash;
	public int amount;
	public int bonus;
	public int coin;
	public string cashStr;
	public ShopItemType shopItemType;
}
