/*
 * Pools speed-line objects and releases them in timed batches sized by the car's speed. Awake
 * clones obj totalLineNum times into disableList. createLine reschedules itself every duration
 * seconds and queues createObj calls at random delays. Each createObj moves the head of
 * disableList into enableList and calls Move, and DestroyLine returns a line to the pool.
 * ResetInvoke sets a one-shot boosting flag that adds extra lines to the next batch.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CarSpeedLineManager : MonoBehaviour
{
	public GameObject obj;

	public int minLineNum = 10;
	public float minSpeedRate = 0.3f;

	private bool boosting = false;

	public int totalLineNum = 60;

	public int boostingLineNum = 20;

	private bool isFadeIn = false;

	public float duration = 3f;

	public float scaleMin = 2.8f;
	public float scaleMax = 6f;

	public float posMin = 50f;
	public float posMax = 200f;

	public float alphaMin = 0.5f;
	public float alphaMax =1f;

	private List<SpeedLineObject> enableList = new List<SpeedLineObject>();
	private List<SpeedLineObject> disableList = new List<SpeedLineObject>();
	private List<UISprite> list = new List<UISprite>();

	// Use this for initialization
	void Awake()
	{
		// Every clone starts inactive and parked in disableList, so the pool size is fixed at
		// totalLineNum.
		for (int i = 0; i < totalLineNum; i++) {
			GameObject objClone = Instantiate(obj) as GameObject;
			objClone.transform.parent = this.transform;
			objClone.transform.localScale = Vector3.one;

			SpeedLineObject script = objClone.GetComponent<SpeedLineObject>();

			objClone.SetActive(false);
			script.Init(this);
			disableList.Add(script);
		}
	}

	public void ResetInvoke() {
		this.boosting = true;
		createLine();
	}

	private void createLine() {
		// The pending call is cancelled first, so a ResetInvoke in mid-cycle restarts the period
		// instead of adding a second schedule.
		CancelInvoke("createLine");
		Invoke("createLine", duration);


		float minSpeed = DriveManager.Instance.CarObj.boostingMaxSpeed * minSpeedRate;
		// The count is scaled linearly between minSpeed and boostingMaxSpeed. For example, with
		// boostingMaxSpeed 1 and rate 0.3, minSpeed is 0.3, and a speed of 0.65 gives 10 +
		// round(50 × 0.5) = 35. A speed below minSpeed gives fewer than minLineNum lines, and a
		// negative count runs no iterations.
		int num = minLineNum + Mathf.RoundToInt((totalLineNum - minLineNum)*((DriveManager.Instance.CarObj.speed - minSpeed)/(DriveManager.Instance.CarObj.boostingMaxSpeed - minSpeed)));

		for(int i=0; i<num; i++) {
			Invoke("createObj", Random.Range(0f, duration));
		}

		if(boosting) {
			// Each boosting iteration releases one line now and schedules one more, so a boost
			// adds twice boostingLineNum lines.
			for(int i=0; i<boostingLineNum; i++) {					
				createObj();
				Invoke("createObj", Random.Range(0f, duration));
			}
			boosting = false;
		}
	}

	private void createObj() {
		// If the pool is empty, the request is dropped.
		if(disableList.Count > 0) {
			SpeedLineObject script = disableList[0];
			
			script.Move();
			enableList.Add(script);
			disableList.RemoveAt(0);
		}
	}

	public void DestroyLine(SpeedLineObject obj) {
		// The Contains check ignores lines that are not active, so a line cannot be added to
		// disableList twice.
		if(enableList.Contains(obj)) {
			enableList.Remove(obj);
			disableList.Add(obj);
		}
	}

	private void tweenLine() {
		isFadeIn = !isFadeIn;


		float minSpeed = DriveManager.Instance.CarObj.boostingMaxSpeed * minSpeedRate;
		int num = minLineNum + Mathf.RoundToInt((totalLineNum - minLineNum)*((DriveManager.Instance.CarObj.speed - minSpeed)/(DriveManager.Instance.CarObj.boostingMaxSpeed - minSpeed)));
		for(int i=0; i<totalLineNum; i++) {
			list[i].gameObject.SetActive(i <= num);

			if(list[i].gameObject.activeSelf) {
				if(isFadeIn) {


					if(i%2 == 1) {
						HOTween.To(list[i], duration, new TweenParms().Prop("color", DriveManager.Instance.CarObj.isBoosting || DriveManager.Instance.CarObj.isFlash ? Color.white : new Color(1f, 1f, 1f, 0.5f)).Ease(EaseType.EaseInCirc));
					} else {
						HOTween.To(list[i], duration, new TweenParms().Prop("color", DriveManager.Instance.CarObj.isBoosting || DriveManager.Instance.CarObj.isFlash ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutCirc));
					}

				} else {

					if(i%2 == 0) {
						HOTween.To(list[i], duration, new TweenParms().Prop("color",  DriveManager.Instance.CarObj.isBoosting || DriveManager.Instance.CarObj.isFlash ? Color.white : new Color(1f, 1f, 1f, 0.5f)).Ease(EaseType.EaseOutCirc));
					} else {
						HOTween.To(list[i], duration, new TweenParms().Prop("color", DriveManager.Instance.CarObj.isBoosting || DriveManager.Instance.CarObj.isFlash ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseInCirc));
					}
				}
			}
		}

		Invoke("tweenLine", duration);
	}

	public void SetSpeed(float speed, bool isBoosting) {
	}
	
	private void CreateRandomLine() {
	}
}
