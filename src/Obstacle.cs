/*
 * Reacts when the player's car hits a road obstacle or a bomb blows one away. A collision always
 * goes to CarHit with DriveManager's car. CarHit plays the hit animation and sound, disables the
 * collider, tweens knock-back, shake and fade, and schedules actuallyDestroy. Unless the car is
 * boosting or flashing, it also shakes the camera, applies the ObstacleType effect and damages the
 * car. Bomb flings the object along an arc and removes it when that tween completes. Init re-arms
 * a pooled instance, and actuallyDestroy returns it to its manager.
 */
using UnityEngine;
using Holoville.HOTween;

public class Obstacle : MonoBehaviour {
	public DamageType damageType;
	public float damage;
	public float speedReduce;
	public float damageTime;
	/// <summary>
	/// Seconds before actuallyDestroy runs. CarHit may raise it to the hit clip's length, or from
	/// zero to 0.1, and keeps that value.
	/// </summary>
	public float destroyTime;
	/// <summary>
	/// Multiplied by car speed to give the z push on hit. At zero there is no push, and Update pins
	/// the obstacle to the car instead.
	/// </summary>
	public float elastic;
	public float collisionRot;
	public float collisionSide;
	[HideInInspector]
	public bool isCarHit = false;
	public float booster;
	public float fuel;
	public float shakingRot;
	/// <summary>
	/// A tenth of destroyTime while the car boosts; it times only the shake and the fade.
	/// </summary>
	private float actuallyDestroyTime;

	public ObstacleType obstacleType;
	public float obstacleEffectAmountMin;
	public float obstacleEffectAmountMax;
	public string viewChangingType;
	public float viewChangingTime;

	public ShakeCamType shakeType;
	public float shakeAmount = 1f;

	public SpriteRenderer sprite;
	public CustomSpriteAni hitAni;
	public ObjectManager manager;
	public FallinObstacle fallinManager;
	public AudioSource hitSound;

	public virtual void OnCollisionEnter (Collision collision) {
		CarHit (DriveManager.Instance.CarObj);
	}
	/// <summary>
	/// Unlike CarHit, nothing is scheduled and the car is not damaged; removal waits for the 1.2
	/// second tween's OnComplete.
	/// </summary>
	public void Bomb() {
		isCarHit = true;
		DriveManager.Instance.AddCountObject(gameObject.name);
		if (hitAni != null) {
			hitAni.Play ();
		}
		GetComponent<Collider>().enabled = false;
		PlayEffectSound();
		GameManager.Instance.RemoveTweenObject(transform);
		Vector3 orgPos = transform.localPosition;
		// Pushes sideways by how far off centre it is: at x = 0 the angle is 0, so all of
		// blowPower goes up (newY) and none sideways; at x = roadWidth the angle is 90 degrees, so
		// it all goes sideways.
		float newX = orgPos.x + DriveManager.Instance.CarObj.bomb.blowPower * Mathf.Sin (orgPos.x / DriveManager.Instance.roadWidth * 90f * Mathf.Deg2Rad);
		// With blowPower 4 at half roadWidth the angle is 45 degrees, so x and y each grow by
		// about 2.83.
		float newY = orgPos.y + DriveManager.Instance.CarObj.bomb.blowPower * Mathf.Cos (orgPos.x / DriveManager.Instance.roadWidth * 90f * Mathf.Deg2Rad);
		HOTween.To(transform, 1.2f, new TweenParms().Prop("localPosition", new Vector3(newX, newY, orgPos.z))
		                           .Prop("localRotation", new Vector3(0f, 0f, Random.Range(0f, 360f)))
		                           .Ease(EaseType.EaseOutCirc).OnComplete(actuallyDestroy));
	}
	public virtual void CarHit(Car car) {
		actuallyDestroyTime = (car.isBoosting ? destroyTime * 0.1f : destroyTime);
		isCarHit = true;
		if (elastic > 0f) {
			Vector3 orgPos = transform.localPosition;
			// An obstacle to the right of the car moves further right by collisionSide and tilts
			// by -collisionRot; elastic 0.5 at speed 20 adds 10 to z.
			float newDir = (orgPos.x > car.transform.localPosition.x ? collisionSide : -collisionSide);
			transform.localEulerAngles = new Vector3(0, 0, (newDir > 0 ? -collisionRot : collisionRot));
			HOTween.To(transform, 1f, new TweenParms().Prop("localPosition", new Vector3(orgPos.x + newDir, orgPos.y, orgPos.z + elastic * car.speed)).Ease(EaseType.EaseOutCirc));
		}
		if (shakingRot > 0f) {
			HOTween.Shake (transform, actuallyDestroyTime, new TweenParms().Prop("localEulerAngles", new Vector3(0, 0, shakingRot)), 1f, 1f);
		}

		if (sprite != null) {
			Color orgColor = sprite.color;
			HOTween.To (sprite, actuallyDestroyTime, new TweenParms().Prop("color", new Color(orgColor.r, orgColor.g, orgColor.b, 0f)));
		}
		if (hitAni != null) {
			hitAni.Play();
		}
		GetComponent<Collider>().enabled = false;
		PlayEffectSound();
		if (hitSound != null && hitSound.clip != null && hitSound.clip.length > destroyTime) {
			destroyTime = hitSound.clip.length;
		}
		if (destroyTime == 0f) {
			destroyTime = 0.1f;
		}
		// Scheduled before the boost check below, so the object is removed even when the car takes
		// no damage.
		Invoke("actuallyDestroy", destroyTime);
		if (car.isBoosting || car.isFlash) return;

		if (shakeType != ShakeCamType.NONE) {
			// damage 2, shakeAmount 1 and speed 30 give 60; damage 0 gives 30.
			DriveManager.Instance.ShakeCam(damage>0?damage*shakeAmount*car.speed:shakeAmount*car.speed, shakeType);
		}
		EffectObstacle ();
		car.DamageCar(this);
	}
	/// <summary>
	/// One roll serves handle and wiper freezing, while view changing uses only the max as its
	/// range.
	/// </summary>
	void EffectObstacle() {
		if (obstacleType == ObstacleType.NONE)
			return;

		float amount = Random.Range (obstacleEffectAmountMin, obstacleEffectAmountMax);
		switch (obstacleType) {
		case ObstacleType.HANDLE_FREEZING :
			if (!DriveManager.Instance.CarObj.isBoosting && !DriveManager.Instance.CarObj.isFlash) {
				DriveManager.Instance.CarObj.NotControlHandle (amount);
			}
			break;
		case ObstacleType.VIEW_CHANGING :
			if (!DriveManager.Instance.CarObj.isBoosting && !DriveManager.Instance.CarObj.isFlash) {
				Vector3 newRot = Vector3.zero;
				if (viewChangingType.Contains ("x")) {
					newRot.x = Random.Range (0f, obstacleEffectAmountMax);
				}
				if (viewChangingType.Contains ("y")) {
					newRot.y = Random.Range (-obstacleEffectAmountMax, obstacleEffectAmountMax);
				}
				if (viewChangingType.Contains ("z")) {
					newRot.z = Random.Range (-obstacleEffectAmountMax, obstacleEffectAmountMax);
				}
				DriveManager.Instance.CarObj.ChangingView (newRot, viewChangingTime);
			}
			break;
		case ObstacleType.WINDOW_FULL_BREAK :
			if (!DriveManager.Instance.CarObj.isBoosting && !DriveManager.Instance.CarObj.isFlash) {
				DriveManager.Instance.CarObj.SetWindowStatus(0f);
			}
			break;
		case ObstacleType.WIPER_FREEZING :
			if (!DriveManager.Instance.CarObj.isBoosting && !DriveManager.Instance.CarObj.isFlash) {
				DriveManager.Instance.CarObj.FreezeWiper(amount);
			}
			break;
		}
	}
	void PlayEffectSound ()
	{
		if (hitSound != null) hitSound.Play();
	}
	/// <summary>
	/// manager wins when both are set, and Unity's overloaded null test skips a destroyed object.
	/// </summary>
	void actuallyDestroy() {
		if (manager != null) {
			if (gameObject != null && this != null) {
				manager.RemoveObstacle (gameObject.name, this);
			}
		} else if (fallinManager != null && fallinManager.gameObject != null) {
			fallinManager.manager.RemoveObstacle(fallinManager.gameObject.name, fallinManager);
		}
	}
	void Start () {
		
	}
	public virtual void Awake() {
		// The exact type check leaves subclasses such as RoadItem unscaled. Awake runs once, so
		// pooled reuse does not scale the values again.
		if (GameManager.Instance.currentMode == GameMode.EXTREME && GetType () == typeof(Obstacle)) {
			damage = damage * 10f;
			if (sprite != null) {
				sprite.color = Color.red;
			}
			fuel *= 10f;
		}
		if (GameManager.Instance.currentMode == GameMode.PANIC) {
			if (GetType () == typeof(Zombie) || GetType () == typeof(ZombieRunner) || GetType () == typeof(ZombieMuscle) || GetType () == typeof(ZombieNurse)) {
				if (sprite != null) {
					sprite.color = DriveManager.Instance.panicZombieColor;
				}
				fuel *= 0.3f;
			}
		}
	}
	/// <summary>
	/// Names containing item stay fully opaque; all others take the given alpha.
	/// </summary>
	public virtual void Init(ObjectManager thisManager, Vector3 pos, float alpha) {
		manager = thisManager;
		gameObject.SetActive (true);
		transform.localPosition = pos;
		transform.localEulerAngles = Vector3.zero;
		GetComponent<Collider>().enabled = true;
		isCarHit = false;
		Color orgColor = sprite.color;
		if (gameObject.name.Contains("item")) {
			sprite.color = new Color(orgColor.r, orgColor.g, orgColor.b, 1f);
		} else {
			sprite.color = new Color(orgColor.r, orgColor.g, orgColor.b, alpha);
		}
	}
	public virtual void Update () {
		if (DriveManager.Instance.isPause)
			return;
		// Holds a hit, non-elastic obstacle at the car's z plus half the car's z scale on each
		// unpaused frame.
		if (isCarHit && gameObject.activeSelf && elastic == 0) {
			Vector3 curPos = transform.localPosition;
			transform.localPosition = new Vector3(curPos.x, curPos.y, DriveManager.Instance.CarObj.transform.localPosition.z + DriveManager.Instance.CarObj.transform.localScale.z / 2f);
		}
	}
}
