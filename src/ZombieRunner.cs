/*
 * On recognizing the car, flips when its sideways motion leads away from the car's x, since
 * positive moveSpeed lowers x. A moveSpeed of 0 never flips.
 */
using UnityEngine;

/// <summary>
/// ZombieRunner.
/// Running Zombie
/// </summary>
public class ZombieRunner : Zombie {
	public override void RecognizeCar() {
		base.RecognizeCar();
		// flip
		if (this.moveSpeed > 0) {
			if (DriveManager.Instance.CarObj.transform.localPosition.x > this.transform.localPosition.x) {
				flip();
			}
		}
		else if (this.moveSpeed < 0) {
			if (DriveManager.Instance.CarObj.transform.localPosition.x < this.transform.localPosition.x) {
				flip();
			}
		}
	}
}
