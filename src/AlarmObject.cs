/*
 * Toggles this object, and while it is shown loops a squash-and-restore scale tween in which each
 * tween's completion starts the next.
 */
using UnityEngine;
using Holoville.HOTween;

public class AlarmObject : MonoBehaviour {

	private Tweener thisTweener;
	private float tweenTime = 0.2f;
	
	private float size = 0.8f;
	private float delay = 0.5f;

	public void AlarmActive(bool isOn)
	{
		GameManager.DebugLog(gameObject.name + "//" + isOn);
		
		gameObject.SetActive(isOn);
		
		if (isOn)
			Tweening();
		else
			if (thisTweener != null)
				thisTweener.Kill();
	}
	
	void Tweening()
	{
		if (thisTweener != null)
			thisTweener.Kill();
		// Direction comes from the current scale: at exactly one it squashes Y to size after
		// delay, otherwise it returns to one at once.
		thisTweener = HOTween.To(transform, tweenTime, new TweenParms().Prop("localScale", transform.localScale == Vector3.one ? new Vector3(1, size, 1) : Vector3.one).Delay(transform.localScale == Vector3.one ? delay : 0).OnComplete(Tweening));
	}
}
