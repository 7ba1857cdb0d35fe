using UnityEngine;
using Holoville.HOTween;

// A blood mark on the windscreen, pooled by DriveManager (normal, bottom and blood-pack prefabs).
public class CarWindowObject : MonoBehaviour {
	public UISprite bloodPackSprite;

	private bool isBottom = false;
	private bool isCleaning = false;
	private UISprite[] sprites;

	public void Init(Car car, Zombie zombie, Vector3 viewport) {
		gameObject.SetActive(true);
		if (sprites == null) {
			sprites = gameObject.GetComponentsInChildren<UISprite>();
		}
		isBottom = zombie.isBottomBlood;
		isCleaning = false;

		// Bottom marks sit on the lower edge, zombie marks at the car's blood line, the pack where it was thrown.
		float y = viewport.y;
		float size = zombie.bloodSize;
		if (bloodPackSprite != null) {
			ZombieNurse nurse = zombie as ZombieNurse;
			if (nurse != null) {
				size = nurse.bloodPackSize;
			}
		} else if (isBottom) {
			y = 0f;
		} else {
			y = DriveManager.Instance.bloodPosY;
		}
		transform.localPosition = new Vector3((viewport.x - 0.5f) * 1280f, (y - 0.5f) * 720f, 0f);
		transform.localScale = new Vector3(size, size, 1f);
		for (int i = 0; i < sprites.Length; i++) {
			sprites[i].alpha = 1f;
		}
	}

	// The wiper slides the mark off towards the nearer side while it fades; it goes back to the pool when done.
	public void RemoveByWiper() {
		if (isCleaning) {
			return;
		}
		isCleaning = true;
		float time = DriveManager.Instance.cleaningTime;
		float fly = DriveManager.Instance.debrisFlyRange;
		Vector3 pos = transform.localPosition;
		Vector3 target = new Vector3(pos.x < 0f ? pos.x - fly : pos.x + fly, pos.y, pos.z);
		for (int i = 0; i < sprites.Length; i++) {
			HOTween.To(sprites[i], time, new TweenParms().Prop("alpha", 0f));
		}
		HOTween.To(transform, time, new TweenParms().Prop("localPosition", target).OnComplete(cleaned));
	}

	private void cleaned() {
		gameObject.SetActive(false);
		DriveManager.Instance.DestroyWindowObj(this, isBottom);
	}
}
