/*
 * Clicking the row asks a UICenterOnChild on its parent, if one exists, to center it.
 */
using UnityEngine;

public class ControlListItem : ListItem
{
	void OnClick()
	{
		UICenterOnChild centerOnChild = transform.parent.GetComponent<UICenterOnChild>();
		if(centerOnChild != null)
		{
			centerOnChild.CenterOn(transform);
		}
	}
}
