// Stand-in for Unity Standard Assets' MotionBlur image effect: keeps blurAmount (tweened by Car), draws nothing.
using UnityEngine;

public class MotionBlur : MonoBehaviour {
	public float blurAmount = 0.8f;
}
