/*
 * Runs a title screen that plays an intro sequence, pulses a loading bar and moves to the main
 * scene only once both the intro and loading are finished. Start resets the intro pieces and,
 * after two seconds, fades out an object named "CI"; when that fade ends the object is destroyed
 * and StartAnimation starts an Invoke-timed chain through BreakWindow and InitTitle2 to
 * AniComplete. The public SetLoading takes a fraction from zero to one. The two flags
 * isCompleteAni and isMaxLoad are shared, and whichever of AniComplete or a full SetLoading sees
 * both set fades the art out and schedules GoMain, which checks both flags again.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class TitleManager : MonoBehaviour {

	public UISprite btnPlay;
	public UISprite btnLogin;
	public UISprite btnGuestLogin;
	public UILabel versionInfoLabel;
	public GameObject loading;

	public UISprite loadingBar;
	public Color colorMin;
	public Color colorMax;
	public float blingTime = 0.5f;
	public UISprite title1;
	public float fadeInTime = 1f;
	int aniCount = 0;
	public Sprite[] windowTextures;

	public SpriteRenderer windowRenderer;
	public UISprite fat;
	public UISprite handL;
	public UISprite handR;
	public UISpriteAnimation ani1;
	public UISpriteAnimation ani2;
	public UILabel titleLabel;
	Vector3 fatDefaultPosition;
	Vector3 handLDefaultPosition;
	Vector3 handRDefaultPosition;
	public float handLGap;
	public float handRGap;
	public float fatGap;
	bool isCompleteAni = false;
	bool isMaxLoad = false;


	/// <summary>
	/// A frame rate of zero freezes both sprite animations while paused; resuming writes fixed
	/// rates of 4 and 8, replacing whatever rates were set before.
	/// </summary>
	void OnApplicationPause (bool isPause) {
		if (isPause) {
			ani1.framesPerSecond = 0;
			ani2.framesPerSecond = 0;
		} else {
			ani1.framesPerSecond = 4;
			ani2.framesPerSecond = 8;
		}
	}

	void Awake() {
		// Registers only when no title is registered yet, so a second instance leaves the first
		// one in place.
		if (GameManager.Instance.title == null) {
			GameManager.Instance.title = this;
		}
		UIManager.Instance.Init ();
		UIManager.Instance.CloseLoading ();

		// Rest positions are captured here, before InitAnimation offsets the sprites by their gap
		// values, so that InitTitle2 can tween them back.
		handLDefaultPosition = handL.transform.localPosition;
		handRDefaultPosition = handR.transform.localPosition;
		fatDefaultPosition = fat.transform.localPosition;

		btnPlay.gameObject.SetActive(false);
		btnLogin.gameObject.SetActive(false);
		btnGuestLogin.gameObject.SetActive(false);

		// blingBar picks its next target by comparing the current color with colorMin, so starting
		// exactly at colorMin makes the first pulse head to colorMax.
		loadingBar.color = colorMin;
		blingBar();

		versionInfoLabel.text = "v."+GameManager.Instance.version;
	}


	/// <summary>
	/// Local x of the loading object at full progress; for example, a percent of 0.5 moves it to x
	/// = 400.
	/// </summary>
	float completePos = 800f;

	void Start() {

		btnPlay.gameObject.SetActive(false);
		btnLogin.gameObject.SetActive(false);

		InitAnimation();		 

		Invoke("HideCI", 2f);

	}

	/// <summary>
	/// Within this class, the intro only starts from here, so if "CI" is missing the chain to
	/// AniComplete is not started and isCompleteAni stays false.
	/// </summary>
	void DestroyCI() {
		if (GameObject.Find("CI") == null)
			return;
		Destroy(GameObject.Find("CI"));
		StartAnimation();
	}

	void HideCI() {
		if (GameObject.Find("CI") == null)
			return;
		UITexture ci=GameObject.Find("CI").GetComponent<UITexture>();
		HOTween.To(ci, 0.5f,new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).OnComplete(DestroyCI));
	}

	void PlatformInit() {
	}


	public void StartAnimation() {
		title1.gameObject.SetActive(true);
		GameManager.DebugLog("StartAnimation!!!" + title1.gameObject.activeSelf);
		title1.transform.localScale = new Vector3(3,3,1);
		title1.color = new Color(1,1,1,0.5f);
		HOTween.To(title1.transform, 0.4f, new TweenParms().Prop("localScale",Vector3.one).Ease(EaseType.EaseOutBounce));
		HOTween.To(title1, 0.3f, new TweenParms().Prop("color",Color.white));
		Invoke("BreakWindow", 0.1f);
	}

	void BreakWindow() {
		GameManager.Instance.Play("car_brokenwindow");
		windowRenderer.sprite = windowTextures[0];
		aniCount = 0;
		// Each frame waits 1/Length seconds, so the whole sequence takes about one second; with 5
		// textures each step is 0.2 s. The first step shows frame 0 again because aniCount was
		// reset.
		Invoke("aniWindow", 1f/(windowTextures.Length));

		// The title text and sprites come in at 0.9 s, near the end of the window frames.
		Invoke("InitTitle2", 0.9f);
	}

	void aniWindow() {
		if (aniCount >= windowTextures.Length)
			return;

		windowRenderer.sprite = windowTextures[aniCount];
		aniCount++;
		Invoke("aniWindow", 1f/(windowTextures.Length));
	}

	void InitTitle2() {

		titleLabel.gameObject.SetActive(true);
		titleLabel.text = GameManager.Instance.GetTextKey("title");
		HOTween.To(titleLabel, 0.5f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutCubic));
		// Hands and body return to their rest positions at 0, 0.2 and 0.4 s, matching the delays
		// of the alpha fades below.
		HOTween.To(handL.transform,0.3f,new TweenParms().Prop("localPosition", handLDefaultPosition).Ease(EaseType.EaseOutBounce));
		HOTween.To(handR.transform,0.3f,new TweenParms().Prop("localPosition", handRDefaultPosition).Delay(0.2f).Ease(EaseType.EaseOutBounce));
		HOTween.To(fat.transform,0.5f,new TweenParms().Prop("localPosition", fatDefaultPosition).Delay(0.4f).Ease(EaseType.EaseInOutBounce));

		Invoke("PlayZombieSound", 0.4f);

		HOTween.To(handL,0.2f,new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutCubic));
		HOTween.To(handR,0.2f,new TweenParms().Prop("alpha", 1f).Delay(0.2f).Ease(EaseType.EaseInOutCubic));
		HOTween.To(fat,0.3f,new TweenParms().Prop("alpha", 1f).Delay(0.4f).Ease(EaseType.EaseInOutCubic));
		// Marks the intro done two seconds later, after the longest tween here (0.4 s delay plus
		// 0.5 s) has finished.
		Invoke("AniComplete", 2f);

	}

	void AniComplete() {
		isCompleteAni = true;
		Debug.Log("AniComplete  " + GooglePlayConnection.state);
		if (isMaxLoad) {
			HOTween.To(handL,1f,new TweenParms().Prop("alpha", 0f));
			HOTween.To(handR,1f,new TweenParms().Prop("alpha", 0f));
			HOTween.To(title1,1f,new TweenParms().Prop("alpha", 0f));
			HOTween.To(fat,1f,new TweenParms().Prop("alpha", 0f));
			HOTween.To(titleLabel,1f,new TweenParms().Prop("alpha", 0f));
			// Cancelling first keeps a single GoMain pending when both this path and SetLoading
			// reach it.
			CancelInvoke("GoMain");
			Invoke("GoMain", 1);
		}
	}


	void PlayZombieSound() {
		GameManager.Instance.Play("crash_zombie01");
	}


	void InitAnimation() {
		titleLabel.gameObject.SetActive(false);
		titleLabel.alpha = 0;
		windowRenderer.sprite = windowTextures[0];
		aniCount = 0;
		GameManager.DebugLog("InitAnimation!!");
		title1.gameObject.SetActive(false); 
		fat.alpha = 0;
		handL.alpha = 0;
		handR.alpha = 0;


		// Each sprite starts shifted on y by its gap and drops back in InitTitle2.
		fat.transform.localPosition = new Vector3(fatDefaultPosition.x, fatDefaultPosition.y+fatGap, fatDefaultPosition.z);
		handL.transform.localPosition = new Vector3(handLDefaultPosition.x, handLDefaultPosition.y+handLGap, handLDefaultPosition.z);
		handR.transform.localPosition = new Vector3(handRDefaultPosition.x, handRDefaultPosition.y+handRGap, handRDefaultPosition.z);
	}

	public void DefaultSetting() {
		title1.gameObject.SetActive(true);
		title1.color = Color.white;
		title1.transform.localScale = Vector3.one;
	}

	void blingBar() {
		// OnComplete calls this method again, so the pulse between the two colors never stops.
		HOTween.To(loadingBar, blingTime, new TweenParms().Prop("color", loadingBar.color == colorMin ? colorMax : colorMin).OnComplete(blingBar));
	}
	public void SetLoading(float percent) {
		GameManager.DebugLog("SetLoading!!   " + percent);
		// Percent is used unclamped, so 1.2 moves the object to x = 960.
		HOTween.To(loading.transform, 0.2f, new TweenParms().Prop("localPosition", new Vector3(completePos * percent, 0, 0)));
		if (!loading.activeSelf) {
			loading.SetActive(true);
		}
		if (percent >= 1f) {
			isMaxLoad = true;
			if (isCompleteAni) {
				HOTween.To(handL,1f,new TweenParms().Prop("alpha", 0f));
				HOTween.To(handR,1f,new TweenParms().Prop("alpha", 0f));
				HOTween.To(title1,1f,new TweenParms().Prop("alpha", 0f));
				HOTween.To(fat,1f,new TweenParms().Prop("alpha", 0f));
				HOTween.To(titleLabel,1f,new TweenParms().Prop("alpha", 0f));
				CancelInvoke("GoMain");
				Invoke("GoMain", 1);
			}

		} else {
			// Dropping below full clears the flag, so a GoMain that is already pending returns
			// without switching scenes, and any shown buttons are hidden.
			isMaxLoad = false;

			if (btnLogin.gameObject.activeSelf) {
				btnLogin.gameObject.SetActive(false);
			}
			if (btnPlay.gameObject.activeSelf) {
				btnPlay.gameObject.SetActive(false);
			}
			if (btnGuestLogin.gameObject.activeSelf) {
				btnGuestLogin.gameObject.SetActive(false);
			}
		}
	}

	void GoMain() {
		GameManager.DebugLog("title.GoMain");
		// Checked again because progress can fall below full during the one-second delay.
		if (!isCompleteAni || !isMaxLoad)
			return;
		GameManager.Instance.GoMain();
	}


	public void OnCompleteLoad() {
		loading.SetActive(false);
	}
	public void OnPlay() {

	}
	public void OnLogin() {

		// The progress state is set before connecting so it is already in place when the
		// connection runs.
		GameManager.Instance.loadingProgress = LoadingProgress.LOAD_PLAYERDATA;
		GPGSManager.Instance.ConnectService(); 
	}
	public void SetBtn() {

	}

	public void OnGuestLogin() {

		// On confirm, the main scene is entered directly without checking the intro or loading
		// flags.
		UIManager.Instance.OpenMessage(GameManager.Instance.GetTextKey("guest_login_facebook"), PopupType.MESSAGE_CONFIRM, ()=> {
			GameManager.Instance.UpdatePlayerData();
			UIManager.Instance.OpenLoading();
			GameManager.Instance.GoMain();
			return;
		});

	}
}
