/*
 * A zombie whose recognize animation, when it finishes, plays a sound, shakes the camera
 * vertically by earthquakeSize and takes away the car's steering for notControlHandleTime.
 */
using UnityEngine;

/// <summary>
/// ZombieMuscle.
/// Muscle Zombie
/// </summary>

public class ZombieMuscle : Zombie {
	public float earthquakeSize = 10;
	public float notControlHandleTime = 1;
	
	public override void Awake() {
		base.Awake();
		
		this.recognizeAni.aniComplete = new CustomSpriteAni.AniComplete(Effect);
	}
	
	public  void Effect() {
		DriveManager.Instance.PlayCarEffectSound("game_muscle");
		DriveManager.Instance.ShakeCam(earthquakeSize, ShakeCamType.VERTICAL);
		DriveManager.Instance.CarObj.NotControlHandle(notControlHandleTime);
	}
}
