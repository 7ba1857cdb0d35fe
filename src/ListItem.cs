/*
 * Base list row that names its GameObject after its number and mirrors its active and focus flags
 * onto optional indicator objects.
 */
using UnityEngine;

public class ListItem : cUIScrollListBase {
	
	public bool		isActive;
	public bool		isFocus;
	
	public GameObject		activeObj;
	public GameObject		focusObj;
	
	public virtual void Init(int num)
	{
		gameObject.name = num.ToString();
	}
	
	public virtual void SetActive(bool active)
	{
		isActive = active;
		if(activeObj != null)
			activeObj.SetActive(isActive);
	}
	
	public virtual void SetFocus(bool focus)
	{
		isFocus = focus;
		if(focusObj != null)
			focusObj.SetActive(isFocus);
	}
}
