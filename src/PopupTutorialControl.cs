/*
 * Popup for choosing among three controls: tilting, left pad and right pad. Start copies
 * GameManager's control type into a local choice, fills the localized labels and highlights that
 * option. Tapping a different option only moves the highlight, while tapping the already chosen
 * one closes the popup. Close writes the choice back to GameManager and then opens the tutorial
 * through UIManager, so the setting is only committed when the popup closes.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopupTutorialControl : Popup
{
    #region [Objects]

    public GameObject tiltingSelectObj;
    public GameObject padLeftSelectObj;
    public GameObject padRightSelectObj;

    public UILabel titleLabel;
    public UILabel tiltingLabel;
    public UILabel padLeftLabel;
    public UILabel padRightLabel;
    public UILabel descLabel;

    #endregion


    #region [private]

    private ControlType type;

    #endregion

    #region [Life Cycle]

    public override void Start()
    {
        base.Start();

        type = GameManager.Instance.controlType;

        titleLabel.text = GameManager.Instance.GetTextKey("tutorial_control");
        tiltingLabel.text = GameManager.Instance.GetTextKey("control_info_tilting");
        padLeftLabel.text = GameManager.Instance.GetTextKey("control_info_touch_l");
        padRightLabel.text = GameManager.Instance.GetTextKey("control_info_touch_r");
        descLabel.text = GameManager.Instance.GetTextKey("control_info_warning");

        SetControl();
    }
    #endregion

    /// <summary>
    /// One marker is active when type is any of the three options; any other ControlType value
    /// hides all three.
    /// </summary>
    private void SetControl()
    {
        tiltingSelectObj.SetActive(type == ControlType.TILTING);
        padLeftSelectObj.SetActive(type == ControlType.PAD_LEFT);
        padRightSelectObj.SetActive(type == ControlType.PAD_RIGHT);
    }

    #region [Button]

    /// <summary>
    /// A second tap on the option that is already selected confirms it by closing the popup.
    /// </summary>
    public void OnTiltingClick()
    {
        if (type == ControlType.TILTING)
        {
            Close();
        }
        else
        {
            type = ControlType.TILTING;
            SetControl();
        }
    }

    public void OnPadLeftClick()
    {
        if (type == ControlType.PAD_LEFT)
        {
            Close();
        }
        else
        {
            type = ControlType.PAD_LEFT;
            SetControl();
        }
    }

    public void OnPadRightClick()
    {
        if (type == ControlType.PAD_RIGHT)
        {
            Close();
        }
        else
        {
            type = ControlType.PAD_RIGHT;
            SetControl();
        }
    }    


    #endregion

    #region [Close]

    public override void Close()
    {
        base.Close();

        // This is set in Close itself, so however the popup is closed, the current selection is
        // committed.
        GameManager.Instance.controlType = type;

        UIManager.Instance.OpenTutorial();
    }

    #endregion

}
