/*
 * An obstacle that also gives the car an item on hit, with a looping fade-in of arrow sprites.
 */
using UnityEngine;
using Holoville.HOTween;

public class RoadItem : Obstacle {
	public RoadItemType itemType;
	public float itemAmount;
	public float itemAmountMin;
	public float itemAmountMax;
	public Transform arrow;
	public Vector3 getSize;
	public float jumpHeight = 1f;
	public float jumpTime = 0.5f;
	public EaseType jumpingType = EaseType.EaseOutBounce;
	public SpriteRenderer[] arrows;

	public float arrowAniTime = 1f;

	public override void Awake () {
		base.Awake ();
		itemAmount = Random.Range (itemAmountMin, itemAmountMax);
		ArrowAni ();
	}
	/// <summary>
	/// The step is arrowAniTime divided by the arrow count: 1 s for 4 arrows gives 0.25 s delays
	/// and 0.5 s fades, and the last arrow's completion restarts the loop.
	/// </summary>
	void ArrowAni() {
		float aniTime = arrowAniTime / arrows.Length;
		for (int i=0; i<arrows.Length; ++i) {
			arrows[i].color = new Color(1f, 1f, 1f, 0f);
			if(i == arrows.Length - 1) {
				HOTween.To (arrows[i], aniTime * 2f, new TweenParms().Prop("color", Color.white)
				            .Delay(aniTime * i).OnComplete(ArrowAni));
			} else {
				HOTween.To (arrows[i], aniTime * 2f, new TweenParms().Prop("color", Color.white)
				            .Delay(aniTime * i));
			}
		}
	}
	public override void CarHit (Car car)
	{
		// itemAmount was rolled once in Awake.
		base.CarHit (car);
		car.GetItem (itemType, itemAmount);
	}
	public void CompleteGetItem() {

	}
}
