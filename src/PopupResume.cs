/*
 * Counts down a paid continue offer. Start shows the banner, starts a countdown from 5, and fills
 * the key count, key timer and coin balance. TweenCount shows each digit, grows and fades it over
 * one second, then calls itself from the fade's OnComplete. After 0 is shown, the next call closes
 * the popup, which cancels the resume. OnYes spends 5 coins to resume; if that fails it closes
 * like a timeout. isClose stops any pending countdown step afterwards.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupResume : Popup
{
	public UILabel keyLabel;
	public UILabel coinLabel;

	public UISprite coinIconSprite;

	public UISprite countNumSprite;
	
	private int count;
	
	public EaseType countEase = EaseType.Linear;

    private bool isClose = false;

    public UILabel bestLabel;

    public GameObject goldKeySprite;
    public UILabel keyRemainLabel;
	
	public override void Start ()
	{
		base.Start ();
		GameManager.Instance.HalfBannerOn();
		StartCount();

        keyLabel.text = "x" + GameManager.Instance.playerData.key.ToString();

		CheckRemainKeyTime();

        coinLabel.text = string.Format("{0:n0}", GameManager.Instance.playerData.coin);

        GameManager.DebugLog("coinLabel.drawingDimensions = " + coinLabel.drawingDimensions.ToString() + "//" + coinLabel.width);
		// Places the coin icon left of the label: x is 128 minus the label width, so a 60 px label
		// puts it at x 68.
		coinIconSprite.transform.localPosition = new Vector3((256f / 2) - coinLabel.width, 173f, 0f);


    }

	private void CheckRemainKeyTime()
	{
        // While a gold key is active, shows its remaining time and re-checks every second.
        // Otherwise shows MAX when nextKeyRegenTime is 0, or a countdown to the next key that also
        // refreshes every second.
        if (GameManager.Instance.playerData.goldKeyFinishTime > GameManager.Instance.GetCurrentTime())
        {
            goldKeySprite.SetActive(true);
            keyRemainLabel.text = "Free";

            keyRemainLabel.text = GameManager.Instance.GetHourSecString((int)(GameManager.Instance.playerData.goldKeyFinishTime - GameManager.Instance.GetCurrentTime()));
            Invoke("CheckRemainKeyTime", 1f);
        }
        else
        { 
            goldKeySprite.SetActive(false);

            keyRemainLabel.text = GameManager.Instance.playerData.key.ToString();
    		if (GameManager.Instance.playerData.nextKeyRegenTime == 0f)
    		{
    			keyRemainLabel.text = "MAX";
    		}
    		else
    		{
    			keyRemainLabel.text = GameManager.Instance.GetTimeString((int)(GameManager.Instance.playerData.nextKeyRegenTime - GameManager.Instance.GetCurrentTime()));
    			Invoke("CheckRemainKeyTime", 1f);
    		}
        }
	}
	
	private void StartCount()
	{
		count = 5;
		TweenCount();
	}
	
	private void TweenCount()
	{
		if (isClose)
		{
			return;
		}
		
		// Digits 5 to 0 are shown, six steps of about one second. The call after 0 closes the
		// popup.
		if (count < 0)
		{
			Close ();
			return;
		}
        GameManager.Instance.Play("game_alert_count");
		countNumSprite.spriteName = count.ToString();
		countNumSprite.MakePixelPerfect();
		countNumSprite.color = Color.white;
		countNumSprite.transform.localScale = Vector3.one;

		HOTween.To(countNumSprite.transform, 1f, new TweenParms().Prop("localScale", new Vector3(2f, 2f, 2f)).Ease(countEase));
		HOTween.To(countNumSprite, 1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))
		           .OnComplete(TweenCount));
		// Decremented after the tweens start; the fade's OnComplete reads the new value about a
		// second later.
		count = count - 1;
	}

    public void OnYes()
    {
        if (GameManager.Instance.UseCoin(5))
        {
            // Calls base.Close directly so CancelResumeGame is skipped. isClose is set so a
            // pending countdown step cannot close and cancel afterwards.
            base.Close();
            GameManager.Instance.HalfBannerOff();
            isClose = true;
            DriveManager.Instance.ResumeGame();
        }
        else
        {
            Close();
		}
    }

    /// <summary>
    /// Reached on timeout and on a failed payment; both cancel the resume.
    /// </summary>
    public override void Close()
    {
        base.Close();
        GameManager.Instance.HalfBannerOff();
        isClose = true;
        DriveManager.Instance.CancelResumeGame();
    }
}
