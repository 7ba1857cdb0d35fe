/*
 * Shows up to three locale flags in one row and maps a touch's screen height to the flag that was
 * hit, passing its locale key to the current locale popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class FlagListItem : ListItem
{
	public UISprite[] flagSprites;
	
	List<LocaleKey>		thisData;
	
	public void SetData(List<LocaleKey> data)
	{
		thisData = data;
		for(int i = 0; i < flagSprites.Length ; i++)
		{
			if(i < data.Count)
			{
				flagSprites[i].gameObject.SetActive(true);
				flagSprites[i].spriteName = data[i].ToString();
			}
			else
			{
				flagSprites[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void OnClick()
	{
		GameManager.DebugLog("Flag Click!! " + Input.touches[0].position);
		// Touch height as a fraction of screen height: above 0.58 picks the first flag, 0.45 to
		// 0.58 the second, and lower the third. For example, y 600 of 1000 gives 0.6 and the first
		// flag.
		float value = Input.touches[0].position.y / (float)Screen.height;
		
		if(value > 0.58f)
		{
			ClickItem1();
		}else if(value <= 0.58f && value >= 0.45f)
		{
			ClickItem2();
		}else
		{
			ClickItem3();
		}
		
	}
	
	public void ClickItem1()
	{
		if(thisData.Count > 0)
		UIManager.Instance.GetCurrentPopup().GetComponent<PopupSettingLocale>().ClickFlag(thisData[0]);
	}
	
	public void ClickItem2()
	{
		if(thisData.Count > 1)
		UIManager.Instance.GetCurrentPopup().GetComponent<PopupSettingLocale>().ClickFlag(thisData[1]);
	}
	
	public void ClickItem3()
	{
		if(thisData.Count > 2)
		UIManager.Instance.GetCurrentPopup().GetComponent<PopupSettingLocale>().ClickFlag(thisData[2]);
	}
}
