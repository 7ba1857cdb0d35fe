/*
 * Shows one stage background in a list row, storing its index and loading the named texture from
 * Resources.
 */
using UnityEngine;

public class BgListItem : ListItem  {

	public UITexture		texture;
	
	int thisIndex;
	
	public int GetIndex()
	{
		return thisIndex;
	}
	
	public void SetData(int index, string textureName)
	{
		GameManager.DebugLog("bg " + index + "//" + textureName);
		thisIndex = index;
		texture.mainTexture = Resources.Load("Graphic/Stage/" + textureName) as Texture2D;
	}
}
