/*
 * Fills a player license card from a UserData with a picture, the current car's image, the job
 * icon and label, and the name. The profile picture is set only when the data is for the local
 * player and playerPic is loaded.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using JsonFx.Json;
using Tapjoy;
using UnityEngine;

public class PopupLicense : Popup
{
	public UITexture picTexture;
	public UITexture carTexture;
	public UISprite typeIcon;
	public UILabel nameLabel;
	public UILabel typeLabel;
	public UILabel bestRecordLabel;
	public UILabel lastRecordLabel;
	public UILabel cityNameLabel;

	public void SetData(UserData data)
	{
		if(data.userId == GameManager.Instance.playerData.userId && GameManager.Instance.playerPic != null)
			picTexture.mainTexture = GameManager.Instance.playerPic;
		
		// The car frame is shown first and hidden again below if no texture resolved. That happens
		// when currentCar is 0, not in carList, or its resource fails to load as a Texture2D.
		carTexture.mainTexture = null;
		carTexture.transform.parent.gameObject.SetActive(true);
		if(data.currentCar > 0 && GameManager.Instance.carList.ContainsKey(data.currentCar))
		{
			carTexture.mainTexture = Resources.Load("Graphic/Car/" + GameManager.Instance.carList[data.currentCar].texture) as Texture2D;
			carTexture.MakePixelPerfect();
		}
		
		if(carTexture.mainTexture == null)
		{
			carTexture.transform.parent.gameObject.SetActive(false);
		}
		
		// Any type outside the three cases leaves the icon and job label unchanged.
		switch((JobType)data.type)
		{
			case JobType.MECHANIC:
				typeIcon.spriteName = "icon_license_1";
				typeLabel.text = GameManager.Instance.GetTextKey("mechanic");
				break;
			case JobType.SHOOTER:
				typeIcon.spriteName = "icon_license_2";
				typeLabel.text = GameManager.Instance.GetTextKey("shooter");
				break;
			case JobType.CRAZY:
				typeIcon.spriteName = "icon_license_3";
				typeLabel.text = GameManager.Instance.GetTextKey("crazy");
				break;
		}
		
		nameLabel.text = data.name;
	}
}
