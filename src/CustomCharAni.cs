using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;


/// <summary>
/// Custom character animation - created for car Game Over
/// </summary>
public class CustomCharAni : MonoBehaviour {
	public Transform[] objs;
	public float fallingGap;
	public float fallingTime;
	public float fallingTimeGap;
	public EaseType easeType;
	

	private int   cnt;
	
	
	// Use this for initialization
	void Awake () {
		HideObject();
	}
	
	private void HideObject() {
		foreach(Transform t in objs) {
			t.gameObject.SetActive(false);
		}
	}
	
	public void StartAni() {
		GameManager.Instance.Play("car_over_fire");
		reset();
		FallingChar();
	}
	
	public void reset() {
		cnt = 0;
		CancelInvoke("FallingChar");
		foreach(Transform t in objs) {
			// A rise still under way is finished first, so every shown character is a full
			// fallingGap up.
			GameManager.Instance.RemoveTweenObject(t);
			Vector3 pos = t.localPosition;
			
			// Only characters already shown were raised by a tween, so only they are moved back
			// down by fallingGap.
			if(t.gameObject.activeSelf)
				t.localPosition = new Vector3(pos.x, pos.y - fallingGap, pos.z);
		}
		
		HideObject();
	}
	
	
	
	
	private void FallingChar() {
		// objs must be non-empty or this indexing throws.
		objs[cnt].gameObject.SetActive(true);

		HOTween.To(objs[cnt],
				   fallingTime,
				   new TweenParms().Prop("localPosition", new PlugVector3Y(fallingGap, easeType, true), true)
				   );

		cnt++;
		// Characters start one per fallingTimeGap; with 5 objects and a 0.2 s gap the last starts
		// at 0.8 s.
		if(cnt < objs.Length) {
			Invoke("FallingChar", fallingTimeGap);
		}
	}
}
