/*
 * Runs the in-drive pause menu. Awake fills the localized labels, hooks the control-type carousel
 * and loads the tilt sensitivity. Close saves the sensitivity, passes it to DriveManager, unpauses
 * and hides the half banner. The control choice is a UICenterOnChild grid with three children.
 * Update waits 0.1 s of real time before centering on the saved control type. From then on,
 * GridOnCenter writes each centered child back to GameManager.controlType.
 */
using UnityEngine;

public class PopupPause : Popup
{
	public UILabel btnContinueLabel;
	public UILabel btnGarageLabel;
	public UILabel btnRetryLabel;
	public UILabel btnSettingLabel;

	public UILabel controlLabel;
	public UILabel controlDescLabel;

	public Transform controlTiltingTransform;
	public Transform controlPadLeftTransform;
	public Transform controlPadRightTransform;

	public GameObject btnRightObj;
	public GameObject btnLeftObj;

	public UISprite dotSprite1;
	public UISprite dotSprite2;
	public UISprite dotSprite3;

	public UICenterOnChild grid;

	/// <summary>
	/// Stays false until the delayed first SetControl. Any centering events before that only update
	/// labels, arrows and dots, and leave controlType unchanged.
	/// </summary>
	private bool isInit = false;

	/// <summary>
	/// Uses realtimeSinceStartup, which keeps advancing while timeScale is 0, so the delay ends
	/// even while the game is paused.
	/// </summary>
	private float startTime;

	private GameObject centerControlObj;

    public UILabel sensiLabel;
    public int currentSensi;

    public override void Awake()
    {
        base.Awake();
		isInit = false;

		btnContinueLabel.text = GameManager.Instance.GetTextKey("pause_continue");
		btnGarageLabel.text = GameManager.Instance.GetTextKey("main_menu");
		btnRetryLabel.text = GameManager.Instance.GetTextKey("pause_retry");
		btnSettingLabel.text = GameManager.Instance.GetTextKey("option");

        InitControl();

        // Edited only as a local copy; it is saved back in Close.
        currentSensi = GameManager.Instance.GetTiltingSensitive();
        sensiLabel.text = currentSensi.ToString();
	}

	public override void Close ()
	{
		GameManager.DebugLog("PopupPause.Close   ");
        // The popup closes first, then the sensitivity is stored and DriveManager reads it back
        // before unpausing.
        base.Close();
        GameManager.Instance.SetTiltingSensitive(currentSensi);
        DriveManager.Instance.currentSensi = GameManager.Instance.GetTiltingSensi();
        DriveManager.Instance.Pause(false);
		GameManager.Instance.HalfBannerOff();
    }

    public void onResume()
    {
        Close();
    }

    public void onGarrage()
    {
		// Closing runs the full Close path, which unpauses the drive, before GoMain is called.
		Close();
        GameManager.Instance.GoMain();
    }

    public void onRetry()
    {
		// Retry needs a started drive. DAILY always refuses. HUNT must spend a key, with no
		// message here if that fails. EXTREME and PANIC must spend a ticket or show a refusal. Any
		// other mode retries for free.
		if (!DriveManager.Instance.isStartDrive)
		{
			return;
		}
		if (GameManager.Instance.currentMode == GameMode.DAILY)
		{
			UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("cannot_retry_daily"));
			return;
		}
		else if (GameManager.Instance.currentMode == GameMode.HUNT)
		{
			if (!GameManager.Instance.UseKey())
			{
				return;
			}
		}
		else if (GameManager.Instance.currentMode == GameMode.EXTREME || GameManager.Instance.currentMode == GameMode.PANIC)
		{
			if (!GameManager.Instance.UseTicket())
			{
				UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("cannot_retry"));
				return;
			}
		}
		
		// Close runs before NextRetry, so the drive is unpaused and settings are saved first.
		Close();
        DriveManager.Instance.NextRetry();
    }

    public void onSettings()
    {
        UIManager.Instance.OpenSettings();
    }

	void OnEnable()
	{
		// The banner shown here on every enable is hidden again in Close.
		GameManager.Instance.HalfBannerOn();
	}

	public void OnControlLeft()
	{
		// Steps the enum by one. A result matching none of SetControl's three cases centers
		// nothing. GridOnCenter also hides the left arrow on tilting and the right arrow on
		// pad-right.
		SetControl(GameManager.Instance.controlType - 1);
	}

	public void onControlRight()
	{
		SetControl(GameManager.Instance.controlType + 1);
	}

	private void InitControl()
	{
		GameManager.DebugLog("InitControl   " + GameManager.Instance.controlType);
		grid.onCenter = GridOnCenter;
		startTime = Time.realtimeSinceStartup;
    }

	public override void Update ()
	{
		base.Update ();
		if (!isInit && Time.realtimeSinceStartup - startTime > 0.1f)
		{
			// Set before SetControl, so the centering it triggers counts as a real choice and is
			// written back.
			isInit = true;
			SetControl(GameManager.Instance.controlType);
		}
	}

	private void FinishedCenter()
	{

	}

	private void GridOnCenter(GameObject centeredObject)
	{
		// Each branch sets the info text, shows the arrows for the directions still available,
		// highlights one of the three page dots and, once initialised, stores the control type.
		if (centeredObject == controlTiltingTransform.gameObject)
		{
			controlLabel.text = GameManager.Instance.GetTextKey("control_info_tilting");
			btnLeftObj.SetActive(false);
			btnRightObj.SetActive(true);
			controlDescLabel.text = GameManager.Instance.GetTextKey("option_control_tilting");
			
			dotSprite1.spriteName = "pagedots_select";
			dotSprite1.MakePixelPerfect();
			dotSprite2.spriteName = "pagedots";
			dotSprite2.MakePixelPerfect();
			dotSprite3.spriteName = "pagedots";
			dotSprite3.MakePixelPerfect();

			if (isInit)
			{
				GameManager.Instance.controlType = ControlType.TILTING;
			}
		}
		else if (centeredObject == controlPadLeftTransform.gameObject)
		{
			controlLabel.text = GameManager.Instance.GetTextKey("control_info_touch_l");
			btnLeftObj.SetActive(true);
			btnRightObj.SetActive(true);
			controlDescLabel.text = GameManager.Instance.GetTextKey("option_control_button");
			dotSprite1.spriteName = "pagedots";
			dotSprite1.MakePixelPerfect();
			dotSprite2.spriteName = "pagedots_select";
			dotSprite2.MakePixelPerfect();
			dotSprite3.spriteName = "pagedots";
			dotSprite3.MakePixelPerfect();
				if (isInit)
			{
				GameManager.Instance.controlType = ControlType.PAD_LEFT;
			}
		}
		else if (centeredObject == controlPadRightTransform.gameObject)
		{
			controlLabel.text = GameManager.Instance.GetTextKey("control_info_touch_r");
			btnLeftObj.SetActive(true);
			btnRightObj.SetActive(false);
			controlDescLabel.text = GameManager.Instance.GetTextKey("option_control_button");
			dotSprite1.spriteName = "pagedots";
			dotSprite1.MakePixelPerfect();
			dotSprite2.spriteName = "pagedots";
			dotSprite2.MakePixelPerfect();
			dotSprite3.spriteName = "pagedots_select";
			dotSprite3.MakePixelPerfect();
			if (isInit)
			{
				GameManager.Instance.controlType = ControlType.PAD_RIGHT;
			}
		}
	}

	/// <summary>
	/// Values other than the three listed leave the grid as it is.
	/// </summary>
	private void SetControl(ControlType control)
	{
		GameManager.DebugLog("SetControl   " + control);
		switch(control)
		{
			case ControlType.TILTING:
				grid.CenterOn(controlTiltingTransform);
				break;
			case ControlType.PAD_LEFT:
				grid.CenterOn(controlPadLeftTransform);
				break;
			case ControlType.PAD_RIGHT:
				grid.CenterOn(controlPadRightTransform);
				break;
		}
	}

    public void OnSensiUp()
    {
        // Sensitivity stays within 1 to sensiStepMax, both inclusive; presses at either end change
        // nothing.
        if (currentSensi >= GameManager.Instance.sensiStepMax)
        {
            return;
        }
        currentSensi++;
        sensiLabel.text = currentSensi.ToString();
    }

    public void OnSensiDown()
    {
        if (currentSensi <= 1)
        {
            return;
        }
        currentSensi--;
        sensiLabel.text = currentSensi.ToString();
    }
}
