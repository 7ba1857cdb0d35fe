/*
 * Shows road1 for 1, road2 for 2 and neither otherwise, and re-rolls each assigned street light.
 */
using UnityEngine;

public class RoadObject : MonoBehaviour {
	public StreetLight lightL;
	public StreetLight lightR;
	public GameObject road1;
	public GameObject road2;
	public void SetRoad(int num) {
		road1.SetActive (num == 1);
		road2.SetActive (num == 2);
	}
	public void SetLight() {
		if (lightL != null) {
			lightL.SetLight();
		}
		if (lightR != null) {
			lightR.SetLight();
		}
	}
}
