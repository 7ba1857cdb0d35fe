/*
 * Shows a text popup in one of two modes. In the plain message mode it has a close button and also
 * closes itself after five seconds. In the confirm mode it has two labelled buttons. SetMessage
 * stores the mode and both callbacks and sizes the frame to the printed text. The buttons record
 * the choice in isConfirm and call Close, and destroyObj later runs the matching callback once.
 * When the text equals the localized "quit" text outside the DRIVE level, completeTween freezes
 * game time and Close restores it.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupMessage : Popup
{
	private PopupType type;
	private MessageConfirmCallback callback;
	private MessageConfirmCallback callback2;

	public GameObject objMessage;
	public GameObject objShare;
	public GameObject objRanking;
	public GameObject objRecord;

	public UISprite frameSprite;
	public UILabel messageLabel;

    public UILabel btnLabel1;
    public UILabel btnLabel2;

	public GameObject btn1;
	public GameObject btn2;
	public GameObject btnClose;

	private bool isConfirm = false;

	/// <summary>
	/// Padding added to the label's printed height; text printing 100 px high gives a frame 172 px
	/// high.
	/// </summary>
	private int frameSize = 72;

    public override void Awake()
    {
		base.Awake();
    }

	public void SetMessage(string msg, PopupType popupType, MessageConfirmCallback _callback, MessageConfirmCallback _callback2, string btn1Label, string btn2Label)
	{
		type = popupType;
		callback = _callback;
		callback2 = _callback2;

		messageLabel.text = msg;
		// printedSize is read right after the text is set, so it measures the new message.
		int height = (int)messageLabel.printedSize.y;
		frameSprite.height = height + frameSize;

		switch(type)
		{
		case PopupType.MESSAGE:
			btnClose.SetActive(true);
			btn1.SetActive(false);
			btn2.SetActive(false);

			// Close is invoked by name after 5 seconds, so a MESSAGE popup goes away even if
			// nobody taps it.
			Invoke("Close", 5f);
			break;
		case PopupType.MESSAGE_CONFIRM:
			btnClose.SetActive(false);
            btn1.SetActive(true);
            btn2.SetActive(true);

            // An empty label argument falls back to NO for the left button and YES for the right.
            btnLabel1.text = btn1Label == string.Empty ? "NO" : btn1Label;
            btnLabel2.text = btn2Label == string.Empty ? "YES" : btn2Label;

            Vector3 pos = btn1.transform.localPosition;
            // Moves btn1 down by half the frame height above 100; a 172 px frame moves it 36 px.
            // Each call adds the offset to the current position again, and btn2 copies btn1's new
            // y so both stay level.
            btn1.transform.localPosition = new Vector3(pos.x, pos.y - (frameSprite.height - 100f) / 2f, pos.z);
            pos = btn2.transform.localPosition;
            btn2.transform.localPosition = new Vector3(pos.x, btn1.transform.localPosition.y, pos.z);
			break;
		}
	}

    public override void completeTween()
    {
        base.completeTween();

        if (GameManager.Instance.currentLevel != CustomLevel.DRIVE)
        {
            if (messageLabel.text.Equals(GameManager.Instance.GetTextKey("quit")))
            {
                // Time freezes only after the open tween ends, so the popup's own tween can finish
                // first.
                Time.timeScale = 0f;
            }  
        }
    }

    public void OnBtnYes()
    {
        isConfirm = true;
		Close();
    }

	public override void destroyObj ()
	{
		base.destroyObj ();

		// Checked in order: a confirmed choice runs callback, a MESSAGE popup always runs
		// callback, and an unconfirmed MESSAGE_CONFIRM runs callback2. Each one is nulled after it
		// runs, so it fires at most once.
		if (isConfirm && callback != null)
		{
			callback();
			callback = null;
		}
		else if (type == PopupType.MESSAGE && callback != null)
        {
			callback();
			callback = null;
		}
		else if (type == PopupType.MESSAGE_CONFIRM && !isConfirm && callback2 != null)
        {
			callback2();
			callback2 = null;
		}
	}

    public void OnBtnNo()
    {

        isConfirm = false;
		Close();
    }
    public override void Close()
    {
        if (GameManager.Instance.currentLevel != CustomLevel.DRIVE)
        {
            // Time is restored only if it is still frozen, undoing what completeTween set for the
            // quit message.
            if (messageLabel.text.Equals(GameManager.Instance.GetTextKey("quit"))
                && Time.timeScale == 0f)
            {
                Time.timeScale = 1f;
            }
        }
        base.Close();
    }
}
