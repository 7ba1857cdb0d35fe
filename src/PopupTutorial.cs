/*
 * Two-step tutorial popup. In the Korean locale, Awake switches every descendant UISprite to
 * atlasKR, and Start shows step 0. Each onNextOk advances one step and shows the image for the
 * current control type, tilting or pad. After the last step the popup closes and DriveManager
 * starts its count.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopupTutorial : Popup {

    #region [Define]

    int progressCurrent = 0;
    int progressMax = 2;

    #endregion


    #region [Objects]

    public UISprite contents;
    public UILabel btnLabel;

    #endregion

    #region [Life Cycle]

    public UIAtlas atlasKR;

    public override void Awake()
    {
        base.Awake();
        if (GameManager.Instance.locale == Locale.KR)
        {
            SetAtlasKR(transform);
        }
    }

    /// <summary>
    /// Walks the descendants depth-first, reassigning the atlas of each UISprite it finds; the
    /// sprite on the root itself is not checked.
    /// </summary>
    private void SetAtlasKR(Transform tr)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            if (tr.GetChild(i).GetComponent<UISprite>() != null)
            {
                tr.GetChild(i).GetComponent<UISprite>().atlas = atlasKR;
            }
            if (tr.GetChild(i).childCount > 0)
            {
                SetAtlasKR(tr.GetChild(i));
            }
        }
    }

    public override void Start()
    {
        SetTutorial();
    }

    #endregion


    #region [Button]

    public void onNextOk()
    {
        progressCurrent++;
        // With progressMax at 2, the second press closes the popup, so SetTutorial only ever sees
        // steps 0 and 1.
        if (progressCurrent >= progressMax)
        {
            Close();

            DriveManager.Instance.StartCount();
        }
        else
        {                        
            SetTutorial();
        }
    }
    #endregion

    private void SetTutorial()
    {
        switch (progressCurrent)
        {
            case 0://control
                contents.spriteName = GameManager.Instance.controlType == ControlType.TILTING ? "image_tilting" : "image_pad";
                btnLabel.text = "NEXT";
                break;
            case 1://key
                contents.spriteName = GameManager.Instance.controlType == ControlType.TILTING ? "image_key_tilting" : "image_key_pad";
                btnLabel.text = "OK";
                break;
        }
    }
}
