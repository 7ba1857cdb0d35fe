/*
 * Makes a sprite twinkle: Bling puts the object at a random spot, fades the sprite in after a
 * random wait and fades it out again. It then calls itself, so one call starts a loop that never
 * ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Bling Object
/// </summary>
public class BlingObject : MonoBehaviour {
	public UISprite sprite;
	public Vector2   pos;
	public float	 duration = 0.5f;
	public float	 delay = 1f;
	
	public void Bling() {
		// Each axis is drawn from -pos to +pos, and z stays 0.
		this.transform.localPosition = new Vector3(Random.Range(-pos.x, pos.x),
		                                           Random.Range(-pos.y, pos.y),
		                                           0);
		sprite.alpha = 0f;
		
		HOTween.To(sprite, 
				   duration, 
				   new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutCirc).Delay( Random.Range(0f, delay) ).OnComplete(() => {
						HOTween.To(sprite, 
				   			duration, 
				   			new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInCirc).OnComplete(() => Bling()));
					}));
	}
}
