/*
 * Randomly switches a street light on with chance visibleRate and, while it is on, flickers it in
 * a self-repeating tween chain.
 */
using UnityEngine;
using Holoville.HOTween;

public class StreetLight : MonoBehaviour {
	public float visibleRate = 0.1f;
	public int flashMaxCount = 5;
	public float flashGap = 1f;
	private bool isOn = false;
	private int flashCount = 0;
	public void SetLight() {
		float rand = Random.Range (0f, 1f);
		if (rand <= visibleRate) {
			isOn = true;
			GetComponent<Light>().gameObject.SetActive (true);
			flashCount = 0;
			Invoke("TweenLight", Random.Range(0f, 1f));
		} else {
			isOn = false;
			GetComponent<Light>().gameObject.SetActive (false);
			GameManager.Instance.RemoveTweenObject(GetComponent<Light>());
		}
	}
	/// <summary>
	/// Each step flips intensity between 0 and 8 in 0.05 s. After flashMaxCount quick flips, one
	/// flip takes flashGap and the count restarts. Turning the light off ends the chain at its next
	/// step.
	/// </summary>
	void TweenLight() {
		if (!isOn)
			return;
		++flashCount;
		if (flashCount > flashMaxCount) {
			flashCount = 0;
			HOTween.To(GetComponent<Light>(), flashGap, new TweenParms().Prop("intensity", (GetComponent<Light>().intensity == 0 ? 8f : 0f))
			           .OnComplete(TweenLight));
		} else {
			HOTween.To(GetComponent<Light>(), 0.05f, new TweenParms().Prop("intensity", (GetComponent<Light>().intensity == 0 ? 8f : 0f))
			           .OnComplete(TweenLight));
		}
	}
}
