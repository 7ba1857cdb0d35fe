/*
 * Runs a daily bonus card draw. When the popup wakes, three rewards are drawn from the weighted
 * bonusSpinList, and one second later the cards slide from initPos to their laid-out places. The
 * tapped card moves to card2's place and flips to show its reward, while the other two flip and
 * fade. After that a halo spins, the close button appears and the chosen reward is granted through
 * ChargeDailyBonus. The private state field orders this flow: taps count only in WAITING, Close
 * works only in COMPLETE, and OnEnable reads it to resume after the object is reactivated.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using JsonFx.Json;
using UnityEngine;

public class PopupDailyBonus : Popup
{
	public UILabel bonusTitleLabel;
	public GameObject card1;
	public GameObject card2;
	public GameObject card3;
	public GameObject card1Back;
	public GameObject card1Front;
	public GameObject card2Back;
	public GameObject card2Front;
	public GameObject card3Back;
	public GameObject card3Front;
	public UILabel ticketLabel1;
	public UILabel coinLabel1;
	public UILabel ticketLabel2;
	public UILabel coinLabel2;
	public UILabel ticketLabel3;
	public UILabel coinLabel3;
	public GameObject closeObj;
	private BonusSpinData data1;
	private BonusSpinData data2;
	private BonusSpinData data3;
	private BonusSpinData currentRewardData;
	private DailyAnimationState state;
	private Vector3 targetPos1;
	private Vector3 targetPos2;
	private Vector3 targetPos3;
	public UISprite effectCoverSprite;
	public UISprite effectHaloSprite;
	/// <summary>
	/// All three cards stack here before sliding out to the positions saved in InitBonus.
	/// </summary>
	public Vector3 initPos = new Vector3(303f, 90f, 0f);
	
	private enum DailyAnimationState
	{
		INIT,
		START,
		WAITING,
		OPENING,
		COMPLETE
	}
	
	private void OnEnable()
	{
		GameManager.DebugLog("EEEEE   " + state);
		// INIT restarts the delayed slide, which OnDisable cancelled. START and WAITING snap the
		// cards to their places, because their tweens may have been cut short. Later states only
		// change the title.
		switch(state)
		{
			case DailyAnimationState.INIT:
				bonusTitleLabel.text = GameManager.Instance.GetTextKey("daily_bonus_title");
				Invoke("StartInitAnimation", 1.0f);
				break;
			case DailyAnimationState.START:
			case DailyAnimationState.WAITING:
				bonusTitleLabel.text = GameManager.Instance.GetTextKey("daily_bonus_title");
				CompleteInitAnimation();
				break;
			case DailyAnimationState.OPENING:
			case DailyAnimationState.COMPLETE:
				bonusTitleLabel.text = GameManager.Instance.GetTextKey("daily_bonus_title_complete");
				break;
		}
	}
    
    private void OnDisable()
    {
    	CancelInvoke("StartInitAnimation");
    }
    
    public void OpenCard1()
    {
    	// Taps count only while the cards wait face down. Once OPENING starts, further taps do
    	// nothing.
    	if(state != DailyAnimationState.WAITING) return;
    	if(state == DailyAnimationState.COMPLETE)
    	{
    		Close();
    		return;
    	}
    	currentRewardData = data1;
    	OpenAnimation(1);
    }
    
    public void OpenCard2()
    {
    	if(state != DailyAnimationState.WAITING) return;
    	if(state == DailyAnimationState.COMPLETE)
    	{
    		Close();
    		return;
    	}
    	currentRewardData = data2;
    	OpenAnimation(2);
    }
    
    public void OpenCard3()
    {
    	if(state != DailyAnimationState.WAITING) return;
    	if(state == DailyAnimationState.COMPLETE)
    	{
    		Close();
    		return;
    	}
    	currentRewardData = data3;
    	OpenAnimation(3);
    }

	/// <summary>
	/// Collects every UIWidget below tr, depth first, without tr's own widget. Enumerating a
	/// Transform yields its direct children, and the recursion adds the deeper ones.
	/// </summary>
	private List<UIWidget> GetSprites(Transform tr)
	{
		List<UIWidget> widgets = new List<UIWidget>();
		                            
		foreach(Transform t in tr)
		{
			UIWidget s = t.GetComponent<UIWidget>();                          
			if(s != null)
			{
				widgets.Add(s);
			}
			
			if(t.childCount > 0)
			{
			    widgets.AddRange(GetSprites(t));
			}
		}
		
		return widgets;	
	}
	
	public override void Awake()
	{
		base.Awake();
		InitBonus();
	}
	
	private void OnDestroy()
	{
	}
    
    private void InitBonus()
    {
    	state = DailyAnimationState.INIT;
    	bonusTitleLabel.text = GameManager.Instance.GetTextKey("daily_bonus_title");
    	// The laid-out positions are saved before InitAnimation moves the cards. They serve as the
    	// slide targets, and targetPos2 is also where OpenCard sends the chosen card.
    	targetPos1 = card1.transform.localPosition;
    	targetPos2 = card2.transform.localPosition;
    	targetPos3 = card3.transform.localPosition;
    	InitAnimation();
    }
    
    #region Init Animation
    private void InitAnimation()
    {
    	closeObj.SetActive(false);
    	card1.transform.localPosition = initPos;
    	card2.transform.localPosition = initPos;
    	card3.transform.localPosition = initPos;
    	card1Back.SetActive(true);
    	card2Back.SetActive(true);
    	card3Back.SetActive(true);
    	card1Front.SetActive(false);
    	card2Front.SetActive(false);
    	card3Front.SetActive(false);
    	bonusTitleLabel.gameObject.SetActive(false);
    	
    	data1 = null;
    	data2 = null;
    	data3 = null;
    	// Each card rolls on its own, so two or three cards can hold the same entry.
    	int spin1 = UnityEngine.Random.Range(0, 100);
    	int spin2 = UnityEngine.Random.Range(0, 100);
    	int spin3 = UnityEngine.Random.Range(0, 100);
    	List<BonusSpinData> list = GameManager.Instance.modelDatas.bonusSpinList;
    	int count = 0;
    	// A card takes the first entry whose running total of probabilities exceeds its roll. With
    	// probabilities 50, 30 and 20 the totals are 50, 80 and 100, so a roll of 63 picks the
    	// second entry. Rolls run from 0 to 99, so the totals must reach 100 for every card to get
    	// data before the labels below read it.
    	for(int i=0; i<list.Count; i++)
    	{
    		count += list[i].probability;
    		if(data1 == null && spin1 < count) data1 = list[i];
    		if(data2 == null && spin2 < count) data2 = list[i];
    		if(data3 == null && spin3 < count) data3 = list[i];
    	}
    	
    	GameManager.DebugLog(spin1 + " // " + spin2 + " // " + spin3);
    	GameManager.DebugLog(data1.bonusSpinId + " // " + data2.bonusSpinId + " // " + data3.bonusSpinId);
    	coinLabel1.text = "X " + data1.coin_amount.ToString();
    	coinLabel2.text = "X " + data2.coin_amount.ToString();
    	coinLabel3.text = "X " + data3.coin_amount.ToString();
    	ticketLabel1.text = "X " + data1.ticket_amount.ToString();
    	ticketLabel2.text = "X " + data2.ticket_amount.ToString();
    	ticketLabel3.text = "X " + data3.ticket_amount.ToString();
    	// The slide starts one second later, and OnDisable cancels this pending call.
    	Invoke("StartInitAnimation", 1.0f);
    }
    
    private void StartInitAnimation()
    {
    	state = DailyAnimationState.START;
    	HOTween.To(card1.transform, 0.4f, new TweenParms().Prop("localPosition", targetPos1));
    	// The cards start 0.15 s apart. Only the third tween, which ends last at 0.7 s, moves the
    	// state to WAITING.
    	HOTween.To(card2.transform, 0.4f, new TweenParms().Prop("localPosition", targetPos2).Delay(0.15f));
    	HOTween.To(card3.transform, 0.4f, new TweenParms().Prop("localPosition", targetPos3).Delay(0.3f).OnComplete(() => {
    		CompleteInitAnimation();
    	}));
    }
    
    private void CompleteInitAnimation()
    {
    	state = DailyAnimationState.WAITING;
    	card1Back.SetActive(true);
    	card2Back.SetActive(true);
    	card3Back.SetActive(true);
    	card1.SetActive(true);
    	card2.SetActive(true);
    	card3.SetActive(true);
    	card1.transform.localPosition = targetPos1;
    	card2.transform.localPosition = targetPos2;
    	card3.transform.localPosition = targetPos3;
    	// The title starts transparent, and BlingTitleLabel fades it in and then keeps blinking
    	// it.
    	bonusTitleLabel.alpha = 0f;
    	bonusTitleLabel.gameObject.SetActive(true);
    	BlingTitleLabel();
    }
    #endregion
    
    #region Open Animation
    private void BlingTitleLabel()
    {
		GameManager.Instance.RemoveTweenObject(bonusTitleLabel);
    	// Alternates alpha between 0 and 1 every 0.5 s, calling itself again on completion.
    	HOTween.To(bonusTitleLabel, 0.5f, new TweenParms().Prop("alpha", bonusTitleLabel.alpha == 1f ? 0f : 1f).OnComplete(BlingTitleLabel));
    }
    
    private void OpenAnimation(int openCardNum)
    {
    	state = DailyAnimationState.OPENING;
    	GameManager.DebugLog("OpenAnimation " + openCardNum);
    	// Turning off all three colliders stops further taps from reaching the cards during the
    	// reveal.
    	card1.GetComponent<Collider>().enabled = false;
    	card2.GetComponent<Collider>().enabled = false;
    	card3.GetComponent<Collider>().enabled = false;
    	switch(openCardNum)
    	{
    		case 1:
		    	HideCard(card2.transform, card2Back.transform, card2Front.transform);
		    	HideCard(card3.transform, card3Back.transform, card3Front.transform);
		    	OpenCard(card1.transform, card1Back.transform, card1Front.transform);
    			break;
    		case 2:
		    	HideCard(card1.transform, card1Back.transform, card1Front.transform);
		    	HideCard(card3.transform, card3Back.transform, card3Front.transform);
		    	OpenCard(card2.transform, card2Back.transform, card2Front.transform);
    			break;
    		case 3:
		    	HideCard(card1.transform, card1Back.transform, card1Front.transform);
		    	HideCard(card2.transform, card2Back.transform, card2Front.transform);
		    	OpenCard(card3.transform, card3Back.transform, card3Front.transform);
    			break;
    	}
    }
    
    private void HideCard(Transform tr, Transform back, Transform front)
    {
    	List<UIWidget> sprites = GetSprites(tr);
    	for(int i=0; i<sprites.Count; i++)
    	{
	    	// Turns the card edge-on at 90 degrees around Y, swaps its back for its front so the
	    	// unchosen reward shows, then turns it back to 0. After a 1 s delay the card's widgets
	    	// fade out over 1 s.
	    	HOTween.To(tr, 0.3f, new TweenParms().Prop("localRotation", new Vector3(0.0f, 90.0f, 0.0f)).Ease(EaseType.Linear).OnComplete(() => {
	    		back.gameObject.SetActive(false);
	    		front.gameObject.SetActive(true);
		    	HOTween.To(tr, 0.2f, new TweenParms().Prop("localRotation", Vector3.zero).Ease(EaseType.Linear));
	    	}));
	    	HOTween.To(sprites[i], 1.0f, new TweenParms().Prop("alpha", 0f).Delay(1.0f));
    	}
    }
    
    private void CompleteAll()
    {
    	effectHaloSprite.alpha = 0f;
    	effectHaloSprite.gameObject.SetActive(true);
		HOTween.To(effectHaloSprite, 1f, new TweenParms().Prop("alpha", 1f));
		SpinHalo();
    	closeObj.SetActive(true);
    	// COMPLETE is set before the reward is charged, and from then on Close works.
    	state = DailyAnimationState.COMPLETE;
    	GameManager.Instance.ChargeDailyBonus(currentRewardData);
    }
    
    private void OpenCard(Transform tr, Transform back, Transform front)
    {
    	// The chosen card waits 2 s while the others flip, moves to card2's position in 1 s and
    	// turns edge-on in 0.3 s. It then swaps faces behind a 0.1 s flash of effectCoverSprite.
    	// The flash ends about 3.5 s after the tap and calls CompleteAll.
    	HOTween.To(tr, 1f, new TweenParms().Prop("localPosition", targetPos2).Delay(2f).Ease(EaseType.Linear).OnComplete(() => {
	    	HOTween.To(tr, 0.3f, new TweenParms().Prop("localRotation", new Vector3(0.0f, 90.0f, 0.0f)).Ease(EaseType.Linear).OnComplete(() => {
    			effectCoverSprite.gameObject.SetActive(true);
	    		effectCoverSprite.alpha = 0f;
	    		HOTween.To(effectCoverSprite, 0.1f, new TweenParms().Prop("alpha", 1f));
	    		HOTween.To(effectCoverSprite, 0.1f, new TweenParms().Prop("alpha", 0f).Delay(0.1f).OnComplete(() => {
	    			CompleteAll();
	    		}));
	    		back.gameObject.SetActive(false);
	    		front.gameObject.SetActive(true);
		    	HOTween.To(tr, 0.2f, new TweenParms().Prop("localRotation", Vector3.zero).Ease(EaseType.Linear));
	    	}));
    	}));
    }
    
    public override void Close()
    {
    	// Close does nothing until the reward has been granted, so the popup cannot be dismissed
    	// in the middle of a draw.
    	if(state != DailyAnimationState.COMPLETE) return;
    	base.Close();
    	// The first-connect message shows only once, because the flag is set right after it.
    	if(GameManager.Instance.playerData.first == false)
		{
			string message = GameManager.Instance.GetTextKey("first_connect_reward") + "\n" + GameManager.Instance.GetTextKey("coin") + " 500  " + GameManager.Instance.GetTextKey("car_key") + " 50"; //첫 접속 보상으로 코인 x 500과 차량 열쇠 x 50을 얻었습니다.
			UIManager.Instance.OpenMessage(message, PopupType.MESSAGE, null);
			GameManager.Instance.playerData.first = true;
		}
    }
    #endregion
    
    private void SpinHalo()
    {
		GameManager.Instance.RemoveTweenObject(effectHaloSprite);
    	// Swings the halo between 0 and 180 degrees on Z over 10 s. The zero check picks the next
    	// target, and OnComplete repeats the swing.
    	HOTween.To(effectHaloSprite.transform, 10, new TweenParms().Prop("localEulerAngles", effectHaloSprite.transform.localEulerAngles == Vector3.zero ? new Vector3(0, 0, 180) : Vector3.zero).OnComplete(SpinHalo));
    }
}
