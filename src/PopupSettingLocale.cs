/*
 * Lets the player pick a language and then a flag. Each language handler sets the locale, then
 * closes the popup unless the player's stored flag is 0; in that case it stays open and rebuilds
 * the draggable panel as rows of flags. The arrow buttons move the panel horizontally one cell at
 * a time through a SpringPanel. Update checks the panel position every frame to show or hide each
 * arrow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Exts;

public class PopupSettingLocale : Popup
{
    public UILabel titleLabel;
    public UIDraggablePanel2 panel;
    public UIAtlas flagAtlas;
    public GameObject arrowLeft;
    public GameObject arrowRight;

    /// <summary>
    /// Flag keys grouped three per panel item. SetFlag rebuilds them; the item callback and
    /// ClickRight's scroll bound both read them.
    /// </summary>
    private List<List<LocaleKey>> flagDatas = new List<List<LocaleKey>> ();

    public void SetFlag ()
    {
        titleLabel.text = GameManager.Instance.GetTextKey ("option_flag");
        panel.RemoveAll ();
        flagDatas.Clear ();
        // Splits keys 0 to 73 into groups of three. i = 0 gives 0, 1 and 2; the last pass, i = 72,
        // gives only 72 and 73, so 25 groups result.
        for (int i = 0; i < 74; i += 3) {
            var items = new List<LocaleKey> ();
            items.Add ((LocaleKey)i);
            if (i + 1 < 74) {
                items.Add ((LocaleKey)(i + 1));
            }
            if (i + 2 < 74) {
                items.Add ((LocaleKey)(i + 2));
            }
            flagDatas.Add (items);
        }
        panel.Init (flagDatas.Count, (item, index) => {
            // Indexes outside the built list are ignored, which leaves that item unchanged.
            if (index < 0 || index >= flagDatas.Count) {
                return;
            }

            item.Target.GetComponent<FlagListItem> ().SetData (flagDatas [index]);
        });
    }

    private void SetArrowButton ()
    {
        // The left arrow shows while the panel sits left of 0; the right arrow shows while it is
        // still above the fixed -1444 offset.
        arrowLeft.SetActive (panel.transform.localPosition.x < 0);
        arrowRight.SetActive (panel.transform.localPosition.x > -1444);
    }

    public void ClickFlag (LocaleKey flagName)
    {
        GameManager.Instance.SetFlag (flagName);
        Close ();
    }

    public override void Update ()
    {
        base.Update ();
        SetArrowButton ();
    }

    public void ClickEN ()
    {
        GameManager.Instance.SetLanguage (Locale.EN);
        // A stored flag of 0 keeps the popup open and shows the flag list instead of closing.
        if (GameManager.Instance.playerData.flag == 0) {
            SetFlag ();
        } else {
            Close ();
        }
    }

    public void ClickKR ()
    {
        GameManager.Instance.SetLanguage (Locale.KR);
        if (GameManager.Instance.playerData.flag == 0) {
            SetFlag ();
        } else {
            Close ();
        }
    }

    public void ClickJP ()
    {
        GameManager.Instance.SetLanguage (Locale.JP);
        if (GameManager.Instance.playerData.flag == 0) {
            SetFlag ();
        } else {
            Close ();
        }
    }

    public void ClickLeft ()
    {
        if (panel.transform.localPosition.x >= 0) {
            return;
        }

        SpringPanel springPanel = panel.gameObject.GetComponent<SpringPanel> ();
        if (springPanel == null) {
            springPanel = panel.gameObject.AddComponent<SpringPanel> ();
        }

        // Moves one cell right, clamped at 0. For example, x = -100 with cellWidth 200 gives 100,
        // so the target becomes 0.
        var to = panel.transform.localPosition.x + panel.Grid.cellWidth;
        springPanel.target = new Vector3 (to > 0 ? 0 : to, 0, 0);
        springPanel.enabled = true;

        // The position is refreshed now and again when the spring settles. Assigning onFinished
        // replaces any earlier callback rather than adding one.
        panel.UpdateCurrentPosition ();
        springPanel.onFinished = () => {
            panel.UpdateCurrentPosition ();
        };
    }

    public void ClickRight ()
    {
        // The leftmost allowed offset is the visible width minus the total row width. For example,
        // 25 groups of 200 in a 600-wide view give -5000 + 600 = -4400.
        var minX = -(flagDatas.Count * panel.Grid.cellWidth) + panel.panel.GetViewSize ().x;
        if (panel.transform.localPosition.x <= minX) {
            return;
        }

        SpringPanel springPanel = panel.gameObject.GetComponent<SpringPanel> ();
        if (springPanel == null) {
            springPanel = panel.gameObject.AddComponent<SpringPanel> ();
        }

        var to = panel.transform.localPosition.x - panel.Grid.cellWidth;
        // Takes the same one-cell step to the left, clamped so the target never goes past minX.
        springPanel.target = new Vector3 (to < minX ? minX : to, 0, 0);
        springPanel.enabled = true;

        panel.UpdateCurrentPosition ();
        springPanel.onFinished = () => {
            panel.UpdateCurrentPosition ();
        };
    }
}
