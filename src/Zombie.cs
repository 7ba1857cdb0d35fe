/*
 * Drives a zombie obstacle relative to the car, on every unpaused frame once driving has started.
 * It activates when less than activeRange ahead on z and starts its default animation. Within
 * recognizeRange it switches to the recognize animation, and it moves along z or x by moveSpeed.
 * It turns around past the road edge or on bumping anything but the car. A car hit stops both
 * animations and reports the zombie to the car, and Init clears the active and recognized flags.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Zombie.
/// Base Zombie class
/// </summary>
public class Zombie : Obstacle {
	// behavior
	public bool isRecognized = false; // if car is less than recogniteRange, changed to true
	public bool isActive = false;
	public float moveSpeed = 0;
	public ZombieMovingDirection defaultMoving; 
	public ZombieMovingDirection recognizeMoving;

	
	// sprite
	public CustomSpriteAni defaultAni; 
	public CustomSpriteAni recognizeAni;
	

	private float activeRange = 50; // 50m
	public float recognizeRange = 5; // 5m
	public float bloodSize = 1;
	public bool hasDebris = false;
	public int debrisNum = 3;
	public bool isBottomBlood = false;
	
	// sound
	public AudioClip[] zombieSounds; // zombie sounds
	
	public CustomSpriteAni ani;


	public override void Awake() {
		base.Awake();
		
		// A random clip is picked only when there are at least two; with a single clip, hitSound
		// keeps whatever clip it already had.
		if (this.zombieSounds != null && this.zombieSounds.Length > 1) {
			this.hitSound.clip = this.zombieSounds[Random.Range(0, this.zombieSounds.Length)];
		}
	}
	
	
	public override void Update() {
		if (DriveManager.Instance.isPause) return;
		if (!DriveManager.Instance.isStartDrive) return;
		
		
		base.Update();
		
		if (!isActive) {
			if (this.transform != null && DriveManager.Instance != null) {
				// The z difference is signed, so a zombie that is already behind the car also
				// counts as in range.
				if (this.transform.localPosition.z - DriveManager.Instance.CarObj.transform.localPosition.z < activeRange) { 
					Activate();
				}
			}
		}
		
		// recognize logic
		if (isActive && !isRecognized) {
			if (this.transform != null && DriveManager.Instance != null) {
				if (this.transform.localPosition.z - DriveManager.Instance.CarObj.transform.localPosition.z < recognizeRange) {
					// is less than recognizeRange
					RecognizeCar();
				}
			}
		}
		
		moving();
		
		// off road and moving outward (x falls by moveSpeed) => flip
		if ( Mathf.Abs(this.transform.localPosition.x) > DriveManager.Instance.roadWidth && this.transform.localPosition.x * moveSpeed < 0 ) {
			flip();
		}
	}
	
	
	void moving() {
		if (!isActive) return;
		if (isCarHit) return;
		
		Vector3 pos = this.transform.localPosition;
		
		// FRONT always moves toward -z by |moveSpeed|*100 per second, whatever the sign. SIDE
		// moves x by -moveSpeed*100 per second, so for example moveSpeed 0.05 at dt 0.02 shifts x
		// by -0.1. A flip therefore reverses only SIDE motion.
		switch ( (isRecognized)?recognizeMoving:defaultMoving ) {
		case ZombieMovingDirection.FRONT: { // -z
			this.transform.localPosition = 
				new Vector3(pos.x,
				            pos.y,
							(moveSpeed > 0)?(pos.z - moveSpeed * Time.deltaTime * 100f):(pos.z + moveSpeed * Time.deltaTime * 100f)
							); 
			}
			break;
		case ZombieMovingDirection.SIDE: {
			this.transform.localPosition = 
				new Vector3(pos.x - moveSpeed * Time.deltaTime * 100f,
				            pos.y,
							pos.z
							);
			}
			break;
		}
	}
	
	
	public override void OnCollisionEnter(Collision collision) {
		// car first hitted
		
		if (collision.gameObject.name == "car") {
			// The car passed on is always DriveManager's car, not the object that was hit.
			CarHit(DriveManager.Instance.CarObj);
		}
		else {
			// route with zombie
			flip();
		}
	}
	
	
	public override void CarHit(Car car) {
		base.CarHit(car);
		
		if(this.defaultAni != null){
			this.defaultAni.Stop();
		}
		if(this.recognizeAni != null){
			this.recognizeAni.Stop();
		}
		
		car.ZombieHit(this);
	}
	
	
	//------------------ Event -------------------//
	void Activate() {
		this.isActive = true;
		
		if (this.recognizeAni != null) {
			this.recognizeAni.Stop();
		}
		
		if (this.defaultAni != null) {
			this.defaultAni.Play();
		}
	}
	
	public void flip() {
		// Negating both the speed and scale.x makes the sprite face the new direction of travel.
		moveSpeed = moveSpeed * (-1);
		Vector3 scale = this.transform.localScale;
		this.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
	}
	
	public virtual void RecognizeCar() {
		isRecognized = true;
		if(this.defaultAni != null){
			this.defaultAni.Stop();
		}
		
		if(this.recognizeAni != null) {
			this.recognizeAni.Play();
		}
	}
	
	public override void Init(ObjectManager thisManager, Vector3 pos, float alpha) {
		base.Init(thisManager, pos, alpha);
		
		isActive = false;
		isRecognized = false;
	}
}
