/*
 * Move sends the line from manager.posMin to manager.posMax along a random direction, tweening
 * alpha to 0 and x-scale from scaleMin to scaleMax over manager.duration. When the position tween
 * completes, done hides it and returns it through manager.DestroyLine. Init must run before Move,
 * which reads manager and sprite.
 */
using UnityEngine;
using Holoville.HOTween;

// One line of the boost effect: it shoots outwards at a random angle, stretches and fades, then goes back to the pool.
public class SpeedLineObject : MonoBehaviour {
	private CarSpeedLineManager manager;
	private UISprite sprite;

	public void Init(CarSpeedLineManager manager) {
		this.manager = manager;
		sprite = GetComponent<UISprite>();
	}

	public void Move() {
		gameObject.SetActive(true);
		float angle = Random.Range(0f, 360f);
		Vector3 dir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
		// The rotation uses the same angle as dir, so the stretched local x axis points along the
		// path.
		transform.localEulerAngles = new Vector3(0f, 0f, angle);
		transform.localPosition = dir * manager.posMin;
		transform.localScale = new Vector3(manager.scaleMin, 1f, 1f);
		sprite.alpha = Random.Range(manager.alphaMin, manager.alphaMax);

		HOTween.To(sprite, manager.duration, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInCirc));
		HOTween.To(transform, manager.duration, new TweenParms().Prop("localPosition", dir * manager.posMax).Prop("localScale", new Vector3(manager.scaleMax, 1f, 1f)).Ease(EaseType.EaseInCirc).OnComplete(done));
	}

	private void done() {
		gameObject.SetActive(false);
		manager.DestroyLine(this);
	}
}
