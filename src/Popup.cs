/*
 * A base popup that slides its windowMain objects in and out and destroys itself when closed. On
 * Awake each window is moved 480 units above or below its laid-out place and eased back.
 * isTweening makes Close do nothing until completeTween clears it. Close eases each window out by
 * the same distance and then destroys the GameObject. In the DRIVE level no slide plays and Close
 * destroys at once. Subclasses put their setup in Init, which Start calls after Awake.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using JsonFx.Json;
using Tapjoy;
using UnityEngine;

public class Popup : MonoBehaviour
{
	public GameObject[] windowMain;
	public bool isTop;
	public UIWidget titleSprite;
	private Color titleColor;
	public EaseType ease = EaseType.EaseInOutBack;
	public float initDuration = 0.6f;
	private bool isTweening;
	private bool isDestroyed;
	
	public virtual void Awake()
	{
		isTweening = false;
		// Inside the DRIVE level tweening(true) changes nothing, so this test only has an effect
		// in other levels.
		if(GameManager.Instance.currentLevel != CustomLevel.DRIVE || DriveManager.Instance.isPause == false) tweening(true);
		if(titleSprite != null)
		{
			titleColor = titleSprite.color;
			blingTitle();
		}
	}
	
	private void blingTitle()
	{
		// Fades the title between its stored color and a fully transparent copy every 0.5 s.
		// Comparing with titleColor picks the next target, and OnComplete calls this again, so the
		// blink never stops.
		HOTween.To(titleSprite, 0.5f, new TweenParms().Prop("color", titleSprite.color == titleColor ? new Color(titleColor.r, titleColor.g, titleColor.b, 0f) : titleColor).OnComplete(blingTitle));
	}
	
	public virtual void Start()
	{
		Init();
	}
	
	public virtual void Init()
	{
	}
	
    public virtual void Close()
    {
	    // This also ignores repeated Close calls while a slide-out is still running.
	    if(isTweening) return;
	    try
	    {
		    tweening(false);
	    }
	    catch(System.Exception e)
	    {
		    GameManager.DebugLog(e);
	    }
    }
 
	private void tweening(bool isInit)
	{
		if(windowMain != null)
		{
			if(GameManager.Instance.currentLevel == CustomLevel.DRIVE)
			{
				if(isInit == false) destroyObj();
			}
			else if(windowMain.Length > 0)
			{
				isTweening = true;
				foreach(GameObject wm in windowMain)
				{
					Vector3 targetPos = wm.transform.localPosition;
					if(isInit)
					{
						// For example, a window at y = 0 with isTop false is placed at y = -480
						// and eases back to 0 over initDuration.
						wm.transform.localPosition = new Vector3(targetPos.x, isTop ? targetPos.y + 480f : targetPos.y - 480f, targetPos.z);
						HOTween.To(wm.transform, initDuration, new TweenParms().Prop("localPosition", new PlugVector3Y(targetPos.y, false)).Ease(ease).OnStepComplete(completeTween));
					}
					else
					{
						// Each window ends with its own destroyObj call, and the isDestroyed guard
						// lets only the first one act.
						HOTween.To(wm.transform, initDuration, new TweenParms().Prop("localPosition", new PlugVector3Y(isTop ? targetPos.y + 480f : targetPos.y - 480f, false), false).TimeScale(1f).Ease(ease).OnStepComplete(destroyObj));
					}
				}
			}
			else if( isInit == false )
			{
				destroyObj();
			}
		}
		else if( isInit == false )
		{
			destroyObj();
		}		
	}
	
	public virtual void completeTween()
	{
		isTweening = false;
	}
	
	public virtual void destroyObj()
    {
		if(isDestroyed) return;
 		// The comparison is on the exact type, so only a plain Loading instance skips ClosePopup.
 		if(typeof( Loading ) != GetType()) UIManager.Instance.ClosePopup(this);
		isTweening = false;
		DestroyObject(gameObject);
		isDestroyed = true;
    }
 
	public virtual void Update()
	{
	}
}
