/*
 * Shows the end-of-run results as a chain of animations. SetData works out the distance and kill
 * values, the records they may set, each best and each bar's target fill. It also charges the
 * coins earned and starts the distance stage. Update then animates one stage at a time: the
 * distance bar, an optional new-record stamp, the kill bar when there are kills, another optional
 * stamp, then the coin count. Each finished stage sets the flag of the next. Each bar or count
 * takes effectShowTime seconds of scaled time.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupResult : Popup
{
	public UILabel btnMainLabel;
	public UILabel btnRetryLabel;

	public UILabel distanceBestLabel;
	public UILabel killBestLabel;
    public UILabel distanceLabel;
    public UILabel killLabel;
    public UILabel coinNumLabel;

	public UISprite distanceBar;
	public UISprite killBar;

	public UISprite distanceStampSprite;
	public UISprite distanceStampMarkSprite;
	public UISprite killStampSprite;
	public UISprite killStampMarkSprite;
	
	public UILabel cityNameLabel;

	private int targetMaxRecordDistance;
	private int targetMaxRecordKill;

	/// <summary>
	/// Final bar fill, run divided by best; it is at most 1 because the best is raised to at least
	/// the run.
	/// </summary>
	private float targetPercentDistance;
	private float targetPercentKill;

	private int currentUpdateRecordDistance;
	private int currentUpdateRecordKill;
	/// <summary>
	/// Float accumulator for the coin count-up; the label shows its rounded-up value.
	/// </summary>
	private float currentUpdateCoin;

	private int currentMyRecordDistance;
	private int currentMyRecordKill;
	private int currentGetCoin;

	private bool isNewRecordDistance = false;
	private bool isNewRecordKill = false;

	/// <summary>
	/// Seconds each bar or count takes, since every frame adds deltaTime / effectShowTime of its
	/// target.
	/// </summary>
	public float effectShowTime;

	private bool isEffectDistance = false;
	private bool isEffectKill = false;
	private bool isEffectCoin = false;

	private int myRecord;
	private float currentCoin;

	public override void Start ()
	{
		base.Start ();
	    btnMainLabel.text = GameManager.Instance.GetTextKey("result_main");
	    btnRetryLabel.text = GameManager.Instance.GetTextKey("result_retry");
	}

	public void SetData( int currentRecord)
	{        
		currentMyRecordDistance = currentRecord;

        // The city title is the city's name followed by the mode's enum name.
        cityNameLabel.text = GameManager.Instance.cityList[GameManager.Instance.currentCity].name + " " + GameManager.Instance.currentMode.ToString();

		///distance
		isNewRecordDistance = GameManager.Instance.UpdatePlayerRecord(RankingType.DISTANCE, currentRecord);

        targetMaxRecordDistance = GameManager.Instance.GetPlayerRecord(GameManager.Instance.currentMode, GameManager.Instance.currentCity, RankingType.DISTANCE);

        // Best is at least the current run, so the fill target is at most 1. A best of 0 with a
        // run of 0 gives a target of 0.
        if (targetMaxRecordDistance < currentRecord)
        {
            targetMaxRecordDistance = currentRecord;
        }

        // A run of 300 with a best of 1200 fills the bar to 0.25.
        targetPercentDistance = targetMaxRecordDistance > 0 ? (float) currentRecord / (float) targetMaxRecordDistance : 0f;

        distanceBar.fillAmount = 0f;
        distanceLabel.text = "0m /";
        distanceBestLabel.text = string.Format("{0:n0}", targetMaxRecordDistance) + "m";

		///coin
		coinNumLabel.text = "0";

		///kill
		
		currentMyRecordKill = DriveManager.Instance.zombieCount.ContainsKey(1) ? DriveManager.Instance.zombieCount[1] : 0;
		// The kill count read just above comes from entry 1 of zombieCount, or 0 if that entry is
		// absent.
		isNewRecordKill = GameManager.Instance.UpdatePlayerRecord(RankingType.ZOMBIE_KILL, currentMyRecordKill);
		
		targetMaxRecordKill = GameManager.Instance.GetPlayerRecord(GameManager.Instance.currentMode, GameManager.Instance.currentCity, RankingType.ZOMBIE_KILL);

		if (targetMaxRecordKill < currentMyRecordKill)
		{
			targetMaxRecordKill = currentMyRecordKill;
		}

		// With no zero guard, 0 kills and a best of 0 give 0f/0f, which is NaN. NaN > 0f is false,
		// so the chain skips the kill bar and goes straight to coins.
		targetPercentKill = (float) currentMyRecordKill / (float) targetMaxRecordKill;

		GameManager.DebugLog("!!!!!!!!!!!!!!    " + targetMaxRecordKill + "//" + currentMyRecordKill);
		killLabel.text = "0 /";
		killBar.fillAmount = 0f;
		killBestLabel.text = string.Format("{0:n0}", targetMaxRecordKill);

		// Every 10 kills earn one coin on top of coins picked up; 37 kills and 20 pickups give 3 +
		// 20 = 23. They are charged here, and the count-up only displays them.
		currentGetCoin = Mathf.FloorToInt(currentMyRecordKill / 10f) + DriveManager.Instance.getCoin;
		GameManager.Instance.ChargeCoin(currentGetCoin);

        isEffectDistance = true;
		GameManager.Instance.Play("game_gauge_rise");
	}

    public override void Close()
    {
        base.Close();
    }

	public void OnMainBtn()
	{
		Close();
		GameManager.Instance.GoMain();
    }

    public void OnRetryBtn()
    {
		// Same retry rules as the pause menu, but without the check that the drive has started.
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
		
		Close();
        DriveManager.Instance.NextRetry();
    }


	private void CompleteEffect()
	{

	}

	private void EffectNewRecordDistance()
	{
		Vector3 pos = distanceStampSprite.transform.localPosition;
		// The stamp starts 300 units up, drops with a bounce in 0.5 s, then plays a sound and
		// shows the mark. After a 0.2 s delay it rises back in 0.2 s, hides and starts the next
		// stage.
		Vector3 startPos = new Vector3(pos.x, pos.y + 300f, pos.z);
		distanceStampSprite.gameObject.SetActive(true);
		distanceStampSprite.transform.localPosition = startPos;
		HOTween.To(distanceStampSprite.transform, 0.5f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBounce).OnComplete(()=>
		{
			GameManager.Instance.Play("game_stamp");
			HOTween.To(distanceStampSprite.transform, 0.2f, new TweenParms().Prop("localPosition", startPos).Ease(EaseType.EaseOutBounce).Delay(0.2f).OnComplete(()=>
			{
				distanceStampSprite.gameObject.SetActive(false);
				// Same choice as at the end of the distance bar: the kill bar if it has something
				// to fill, otherwise coins.
				if (targetPercentKill > 0f)
				{
					isEffectKill = true;
				}
				else
				{
					isEffectCoin = true;
				}
			}));
			distanceStampMarkSprite.gameObject.SetActive(true);
		}));
	}

	private void EffectNewRecordKill()
	{
		Vector3 pos = killStampSprite.transform.localPosition;
		Vector3 startPos = new Vector3(pos.x, pos.y + 300f, pos.z);
		killStampSprite.gameObject.SetActive(true);
		killStampSprite.transform.localPosition = startPos;
		HOTween.To(killStampSprite.transform, 0.5f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutBounce).OnComplete(()=>
		{
			GameManager.Instance.Play("game_stamp");
			HOTween.To(killStampSprite.transform, 0.2f, new TweenParms().Prop("localPosition", startPos).Ease(EaseType.EaseOutBounce).Delay(0.2f).OnComplete(()=>
			{
				killStampSprite.gameObject.SetActive(false);
				isEffectCoin = true;
				
			}));
			killStampMarkSprite.gameObject.SetActive(true);
		}));
	}
	
    public override void Update()
    {
        base.Update();

		// Blocks run coin, kill, distance in that order. A stage started by a later block
		// therefore begins on the next frame.
		if (isEffectCoin)
		{
            float delta = Time.deltaTime / effectShowTime;

			// With 23 coins, effectShowTime 1 and 60 fps, each frame adds about 0.38. CeilToInt
			// already shows 1 on the first frame, and a sound plays whenever the shown number
			// changes.
			currentUpdateCoin += (delta * currentGetCoin);
			int num = Mathf.CeilToInt(currentUpdateCoin);
			string str = string.Format("{0:n0}",num);
			if (!coinNumLabel.text.Equals(str))
			{
				GameManager.Instance.Play("crash_item");
				coinNumLabel.text = string.Format("{0:n0}",num);
            }
			// Snaps to the exact total and pulses the label. With 0 coins this ends on the first
			// frame without a sound, since "0" is already shown.
			if (num >= currentGetCoin)
			{
				coinNumLabel.text = string.Format("{0:n0}", currentGetCoin);
				isEffectCoin = false;
                HOTween.To(coinNumLabel.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f)).OnComplete(()=>
				{
					HOTween.To(coinNumLabel.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
				}));
				
				Invoke("CompleteEffect", 1f);
			}
		}

		if (isEffectKill)
		{
            float delta = Time.deltaTime / effectShowTime;
            killBar.fillAmount += (delta * targetPercentKill);
            // Displayed kills scale with the fill; half of the target fill with 40 kills shows 20.
            currentUpdateRecordKill = Mathf.FloorToInt(killBar.fillAmount / targetPercentKill * currentMyRecordKill);
			killLabel.text = string.Format("{0:n0}", currentUpdateRecordKill) + " /";

            // Clamps any overshoot from the last frame so the bar ends exactly at the target.
            if (killBar.fillAmount >= targetPercentKill)
            {
                killBar.fillAmount = targetPercentKill;
				killLabel.text = string.Format("{0:n0}", currentMyRecordKill) + " /";
				isEffectKill = false;
				HOTween.To(killLabel.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f)).OnComplete(()=>
		        {
			        HOTween.To(killLabel.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
		        }));
					
				if (isNewRecordKill)
				{
					EffectNewRecordKill();
				}
				else
				{
					isEffectCoin = true;
				}
            }
        }
		
        if (isEffectDistance)
        {
            float delta = Time.deltaTime / effectShowTime;

			distanceBar.fillAmount += (delta * targetPercentDistance);
            // With a target of 0 (a 0 m run) this divides 0 by 0. The fill check below still
            // passes on the first frame and overwrites the label with the exact value.
            currentUpdateRecordDistance = Mathf.FloorToInt(distanceBar.fillAmount / targetPercentDistance * currentMyRecordDistance);
			distanceLabel.text = string.Format("{0:n0}", currentUpdateRecordDistance) + "m /";

            if (distanceBar.fillAmount >= targetPercentDistance)
            {
				distanceLabel.text = string.Format("{0:n0}", currentMyRecordDistance) + "m /";
                distanceBar.fillAmount = targetPercentDistance;

				isEffectDistance = false;
				HOTween.To(distanceLabel.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f)).OnComplete(()=>
		        {
			        HOTween.To(distanceLabel.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
		        }));
				if (isNewRecordDistance)
				{
					EffectNewRecordDistance();
				}
				else
				{
					// Skips the kill bar when its target is not above 0, going straight to the
					// coin count.
					if (targetPercentKill > 0f)
					{
						isEffectKill = true;
					}
					else
					{
						isEffectCoin = true;
					}
				}
            }
        }
        
    }
}
