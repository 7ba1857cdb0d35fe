/*
 * List button whose focus handling is exactly that of the ListItem base.
 */
using UnityEngine;

public class CityButtonItem : ListItem
{
	public override void SetFocus(bool focus)
	{
		base.SetFocus(focus);
	}
}
