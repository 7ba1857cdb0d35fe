/*
 * A zombie that, when its recognize animation finishes without looping, has DriveManager's
 * NurseThrow act on it.
 */
using UnityEngine;

/// <summary>
/// ZombieNurse.
/// Nurse Zombie
/// </summary>

public class ZombieNurse : Zombie {
	public float bloodPackSize = 1;
	public float delay = 0.1f;
	
	
	public override void Awake() {
		base.Awake();
		
		this.recognizeAni.aniComplete = new CustomSpriteAni.AniComplete(BloodPack);
	}
	
	
	public  void BloodPack() {
		DriveManager.Instance.NurseThrow(this);
	}
}
