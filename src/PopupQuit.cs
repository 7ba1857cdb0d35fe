/*
 * Asks for quit confirmation with localized text and fixed YES/NO labels. It shows the half banner
 * until Close, and Quit exits the application.
 */
using UnityEngine;

public class PopupQuit : Popup
{
	public UILabel messageLabel;
	public UILabel btnYesLabel;
	public UILabel btnNoLabel;

	public override void Start ()
	{
		base.Start ();
		messageLabel.text = GameManager.Instance.GetTextKey("quit");
        btnYesLabel.text = "YES";
        btnNoLabel.text = "NO";
		GameManager.Instance.HalfBannerOn();
	}

	public override void Close ()
	{
		base.Close ();
		GameManager.Instance.HalfBannerOff();
	}

	public void Quit()
	{
		Application.Quit();
	}
}
