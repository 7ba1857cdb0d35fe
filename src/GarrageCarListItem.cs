/*
 * Garage car slot that shows a car's texture, or a silhouette when no car is given, and centers
 * itself in the car grid when clicked.
 */
using UnityEngine;

public class GarrageCarListItem : ListItem  {
	
	public UITexture carTexture;
	
	public void SetTexture(CarData data)
	{
		if(data == null)
		{
			carTexture.mainTexture = Resources.Load("Graphic/Car/silhouette_car") as Texture2D;
		}
		else
		{
			carTexture.mainTexture = Resources.Load("Graphic/Car/" + data.texture) as Texture2D;
		}
		carTexture.MakePixelPerfect();
	}

	public void OnClick()
	{		
		MainManager.Instance.carListObject.carGrid.CenterOn(transform);
		
		GameManager.DebugLog("OnClick!!  " + gameObject.name);
	}
	
	public void OnSettingComplete()
	{
		
	}
}
