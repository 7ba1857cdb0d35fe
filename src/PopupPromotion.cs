/*
 * Shows a promotion list. Awake subscribes to a static event and requests the list. On arrival a
 * local "ad" entry is inserted first and the panel builds one item per entry. destroyObj
 * unsubscribes the handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupPromotion : Popup
{
	public UILabel titleLabel;
	public UIDraggablePanel2 panel;

	public override void Awake()
	{
		base.Awake();
		titleLabel.text = GameManager.Instance.GetTextKey("promotion_title");
        PromotionProtocol.ActionGetListComplete += GetListComplete;
        PromotionProtocol.Instance.GetList();
	}

	private void GetListComplete(List<PromotionListData> datas)
	{
		PromotionListData ad = new PromotionListData();
		ad.name = GameManager.Instance.GetTextKey("title");
		ad.icon = "title_icon";
		ad.description = GameManager.Instance.GetTextKey("promotion_ad_description");
		ad.key = "ad";
		// Insert changes the list the event passed in, so index 0 is always the local entry.
		datas.Insert(0, ad);
		panel.Init(datas.Count, (UIListItem item, int index)=>
		{
			item.Target.GetComponent<PromotionListItem>().SetData(datas[index]);
		});
	}

	public override void destroyObj ()
	{
		base.destroyObj ();
		PromotionProtocol.ActionGetListComplete -= GetListComplete;
	}
}
