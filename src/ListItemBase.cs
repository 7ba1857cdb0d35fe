/*
 * A node for a doubly linked list, whose Prev and Next are both null when constructed.
 */
using UnityEngine;

public class ListItemBase
{
	//______________________________________________________________________
	public ListItemBase Prev;
	public ListItemBase Next;



	//______________________________________________________________________
	public ListItemBase()
	{
		Prev = Next = null;
	}
}
