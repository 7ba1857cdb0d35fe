/*
 * Plays a frame-by-frame animation by swapping sprites on a SpriteRenderer, found on this object
 * or else on its parent. Update adds up elapsed time and moves one frame forward each time the
 * total passes 1/frame seconds. At the end the animation loops, or, when isLoop is false, stops,
 * disables itself and calls aniComplete. Play restarts at frame 0.
 */
using UnityEngine;

/// <summary>
/// Custom sprite animaiton
/// </summary>
public class CustomSpriteAni : MonoBehaviour {
	public delegate void AniComplete();
	public AniComplete aniComplete; // Callback
	
	public string aniName;
	
	public  Sprite[] sprites;
	private int		_frame;
	public int		frame; // frame per second
	private int		currentFrame;
	private float	flowTime = 0f;
	private float	perTime;
	
	public bool		isAutoPlay = false;
	public bool		isLoop = false;

	
	private bool	isPlay = false;
	
	private SpriteRenderer	spriteRenderer;
	
	// Use this for initialization
	void Awake () {
		spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		if(spriteRenderer == null) {
			spriteRenderer = this.transform.parent.GetComponent<SpriteRenderer>();
		}
		
		_frame = frame;
		perTime = 1f / frame;
		if(isAutoPlay) {
			isPlay = true;
		}
	}
	
	public void Play() {
		this.enabled = true;
		
		currentFrame = 0;
		isPlay = true;
		spriteRenderer.sprite = sprites[0];
	}
	
	public void Stop() {
		isPlay = false;
		this.enabled = false;
	}
	
	void Update() {

		// Changing frame at runtime recomputes perTime. With frame 0, 1f/frame is infinity, so no
		// frame ever advances.
		if(frame != _frame) {
			_frame = frame;
			perTime = 1f / frame;
		}
		
		if(!isPlay) return;
		
		flowTime += Time.deltaTime;
		if(flowTime > perTime) {
			// The leftover time is kept rather than zeroed. For example, perTime 0.1 and flowTime
			// 0.13 leave 0.03 for the next frame.
			flowTime = flowTime - perTime;
			
			currentFrame++;
			if(sprites.Length <= currentFrame) {
				currentFrame = 0;
				if(!isLoop) {
					Stop();
					
					if(aniComplete != null) {
						aniComplete();
					}
					
					return;
				}
				
				
			}
		}
		
		spriteRenderer.sprite = sprites[currentFrame];
	}
}
