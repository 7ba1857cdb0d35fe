/*
 * Shows a loading popup with a random tip on wake, then each frame steps a loading-text fill
 * through preset amounts; with no animation assigned it times out instead and reports a network
 * failure.
 */
using UnityEngine;

public class Loading : Popup {

	public UILabel tipLabel;
	public int totalTipNum;
	float checkTime;
	public float responseWaitingTime = 10f;

	public override void Awake(){
		base.Awake();
		if(tipLabel != null){
			// Integer Random.Range excludes its upper bound, so tips 1 through totalTipNum are
			// picked.
			tipLabel.text = GameManager.Instance.GetTextKey("tip"+Random.Range(1,totalTipNum+1).ToString());
		}
	}

	public UISpriteAnimation ani;
	public UISprite loadingTextSprite;
	private int frame = 0;
	float st = 0.0f;

	public float[] loadingFilledArray = {0.76f,0.84f,0.92f};

	public override void Update(){
		if(ani == null){
			checkTime += Time.deltaTime;
			if(checkTime >= responseWaitingTime){
				UIManager.Instance.CloseLoading();
				UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("network_fail"));
			}
			return;
		}		

		st += Time.deltaTime;
		
		if ( st > 1.0f / ani.framesPerSecond ) {

			if(frame >= loadingFilledArray.Length){
				loadingTextSprite.fillAmount = 1f;
				frame = 0;
			}else{
				loadingTextSprite.fillAmount = loadingFilledArray[frame];
				frame++;
			}
			st = 0;
		}
	}

}
