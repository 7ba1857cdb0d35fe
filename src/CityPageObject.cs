/*
 * Shows one game-mode page that tints every descendant UISprite gray or white while keeping each
 * sprite's own alpha, then replays an entrance animation picked by gameMode: coins dropping, a
 * zombie rising, an adboard falling and cracking, or a blood splash. Awake gathers the sprites
 * once and records the zombie's rest positions, which RiseZombie later tweens back to. EngineStart
 * runs a self-rescheduling Invoke loop that blinks a second start-button sprite, and the zombie
 * overlay sprites in HUNT. After a set number of steps the loop shows a final button sprite and
 * stops.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;

public class CityPageObject : MonoBehaviour {
  /// <summary>
  /// Filled by Awake with the sprites below this object, excluding any sprite on this object
  /// itself; SetEnable and SetDisable rely on it being filled first.
  /// </summary>
  private List<UISprite> spriteList = new List<UISprite>();
  public UITexture bgSprite;
  public GameMode gameMode;
  public GameObject[] coins;
  /// <summary>
  /// Coins and the adboard are first lifted by this amount and then tweened down by the same
  /// relative amount, so they land where they started.
  /// </summary>
  public float fallinHeight = 300;
  public UISprite blood;
  public GameObject adboard;
  public GameObject crack;
  public CityExplosionEffect explosionEffect;
  public UILabel dailyDescLabel;
  public EaseType fallinCoinEase;
  /// <summary>
  /// Rest positions are captured only in HUNT mode with zombieSprite assigned; otherwise they stay
  /// at zero.
  /// </summary>
  private Vector3 zombieDefaultPosition;
  private Vector3 handLDefaultPosition;
  private Vector3 handRDefaultPosition;
  public float handLGap;
  public float handRGap;
  public float fatGap;
  public UISprite bloodSprite;
  public UISprite adboardSprite;
  public UISprite crackSprite;
  public UISprite btnStartSprite;
  public UISprite btnStartSprite2;
  /// <summary>
  /// Step counter for EngineStartEffect; even steps fade the overlays in and odd steps fade them
  /// out.
  /// </summary>
  private int engineStartEffectCount = 0;

  public float coinSoundTime = 0.4F;
  
  public UISprite zombieSprite;
  public UISprite zombieHandLeftSprite;
  public UISprite zombieHandRightSprite;

  public UISprite zombieSprite2;
  public UISprite zombieHandLeftSprite2;
  public UISprite zombieHandRightSprite2;

  /// <summary>
  /// Depth-first walk that adds each child's sprite before that child's own descendants, with the
  /// root skipped. For example, root → A(sprite) → B(sprite), plus C(no sprite), yields [A, B].
  /// </summary>
  private List<UISprite> GetSprites(Transform tr) {
    List<UISprite> temp = new List<UISprite>();
    for (int i = 0; i < tr.childCount; i++) {
      UISprite currentSprite = tr.GetChild(i).GetComponent<UISprite>();

      if (currentSprite != null) {
        temp.Add(currentSprite);
      }

      if (tr.GetChild(i).childCount > 0) {
        temp.AddRange(GetSprites(tr.GetChild(i)));
      }
    }
    return temp;
  }

  void Awake() {
    spriteList = GetSprites(transform);
    if (gameMode == GameMode.HUNT && zombieSprite != null) {
      handLDefaultPosition = zombieHandLeftSprite.transform.localPosition;
      handRDefaultPosition = zombieHandRightSprite.transform.localPosition;
      zombieDefaultPosition = zombieSprite.transform.localPosition;
    }

    if (dailyDescLabel != null) {
      dailyDescLabel.text = GameManager.Instance.GetTextKey("daily_desc");
    }
  }

  public void SetDisable() {
    // An NGUI sprite's color includes alpha, so each sprite's alpha is saved and restored to keep
    // faded sprites faded.
    bgSprite.color = Color.gray;    
    for (int i = 0; i < spriteList.Count; i++) {
      float alpha = spriteList[i].alpha;
      spriteList[i].color = Color.gray;
      spriteList[i].alpha = alpha;
    }

    // Enabling and disabling replay the same entrance animation; a mode not listed here animates
    // nothing.
    switch (gameMode) {
      case GameMode.DAILY:
        FallCoin();
        break;
      case GameMode.HUNT:
        RiseZombie();
        break;
      case GameMode.EXTREME:
        FallAdboard();
        break;
      case GameMode.PANIC:
        BombBlood();
        break;
    }
  }

  public void SetEnable() {
    bgSprite.color = Color.white;
    for (int i = 0; i < spriteList.Count; i++) {
      float alpha = spriteList[i].alpha;
      spriteList[i].color = Color.white;
      spriteList[i].alpha = alpha;
    }

    switch (gameMode) {
      case GameMode.DAILY:
        FallCoin();
        break;
      case GameMode.HUNT:
        RiseZombie();
        break;
      case GameMode.EXTREME:
        FallAdboard();
        break;
      case GameMode.PANIC:
        BombBlood();
        break;
    }
  }

  /// <summary>
  /// Each coin is moved up and hidden, then dropped after its own random 0–1 s delay. A coin at
  /// y=50 with fallinHeight 300 starts at 350 and ends at 50.
  /// </summary>
  private void FallCoin() {
    for(int i = 0; i < coins.Length; i++) {
      Vector3 pos = coins[i].transform.localPosition;
      coins[i].transform.localPosition = new Vector3(pos.x, pos.y + fallinHeight, pos.z);
      coins[i].GetComponent<UISprite>().alpha = 0;
      StartCoroutine(DropCoin(coins[i], Random.Range(0f, 1f)));
    }
  }

  private IEnumerator DropCoin(GameObject coin, float delay) {    
    yield return new WaitForSeconds(delay);
    // The true flag makes the Y tween relative. The coin falls for 0.5 s, fades in over 0.3 s, and
    // one sound is scheduled per coin.
    HOTween.To(coin.transform, 0.5f, new TweenParms().Prop("localPosition", new PlugVector3Y(-fallinHeight, true)).Ease(fallinCoinEase));    
    HOTween.To(coin.GetComponent<UISprite>(), 0.3f, new TweenParms().Prop("alpha", 1f));
    Invoke("CoinSoundPlay", coinSoundTime);    
  }

  private void CoinSoundPlay() {
    GameManager.Instance.Play("crash_item");
  }

  /// <summary>
  /// Staggered entrance: the left hand starts at 0 s, the right hand at 0.2 s and the body at 0.4
  /// s, each starting offset by its gap and tweening back to its rest position. The sound fires at
  /// 0.4 s, with the body.
  /// </summary>
  private void RiseZombie() {
    if (zombieSprite == null) return;

		if (explosionEffect != null) {
			explosionEffect.StartEffect();
		}

    zombieSprite.alpha = 0;
    zombieHandLeftSprite.alpha = 0;
    zombieHandRightSprite.alpha = 0;

    zombieSprite.transform.localPosition = new Vector3(zombieDefaultPosition.x, zombieDefaultPosition.y + fatGap, zombieDefaultPosition.z);
    zombieHandLeftSprite.transform.localPosition = new Vector3(handLDefaultPosition.x, handLDefaultPosition.y + handLGap, handLDefaultPosition.z);
    zombieHandRightSprite.transform.localPosition = new Vector3(handRDefaultPosition.x, handRDefaultPosition.y + handRGap, handRDefaultPosition.z);

    HOTween.To(zombieHandLeftSprite.transform, 0.3f, new TweenParms().Prop("localPosition", handLDefaultPosition).Ease(EaseType.EaseOutBounce));
    HOTween.To(zombieHandRightSprite.transform, 0.3f, new TweenParms().Prop("localPosition", handRDefaultPosition).Delay(0.2f).Ease(EaseType.EaseOutBounce));
    HOTween.To(zombieSprite.transform, 0.5f, new TweenParms().Prop("localPosition", zombieDefaultPosition).Delay(0.4f).Ease(EaseType.EaseInOutBounce));
    Invoke("PlayZombieSound", 0.4f);

    HOTween.To(zombieHandLeftSprite, 0.2f, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseInOutCubic));
    HOTween.To(zombieHandRightSprite, 0.2f, new TweenParms().Prop("alpha", 1f).Delay(0.2f).Ease(EaseType.EaseInOutCubic));
    HOTween.To(zombieSprite, 0.3f, new TweenParms().Prop("alpha", 1f).Delay(0.4f).Ease(EaseType.EaseInOutCubic));
  }

  private void PlayZombieSound() {
    GameManager.Instance.Play("crash_zombie01");
  }

  /// <summary>
  /// Scale is reset to 0.1 on every call, then grows to 1.5 in 0.2 s. When that finishes the sound
  /// plays, and after a 1 s delay the splash slides down 20 units and fades out over 2 s.
  /// </summary>
  private void BombBlood() {
    bloodSprite.transform.localScale = new Vector3(0.1f, 0.1f, 1);
    HOTween.To(bloodSprite.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1)).OnComplete(() => {
      GameManager.Instance.Play("nurse_blood");
      HOTween.To(bloodSprite.transform, 2, new TweenParms().Prop("localPosition", new PlugVector3Y(-20, true)).Delay(1f));
      HOTween.To(bloodSprite, 2, new TweenParms().Prop("alpha", 0f).Delay(1f));
    }));    
  }

  /// <summary>
  /// The board's current rotation is saved and zeroed so it turns back to that angle while falling.
  /// The crack stays hidden until ShowCrack at 0.5 s, when the fall ends.
  /// </summary>
  private void FallAdboard() {
    crackSprite.gameObject.SetActive(false);
    adboardSprite.alpha = 0;

    Vector3 pos = adboardSprite.transform.localPosition;
    adboardSprite.transform.localPosition = new Vector3(pos.x, pos.y + fallinHeight, pos.z);

    Vector3 rotation = adboardSprite.transform.localEulerAngles;
    adboardSprite.transform.localEulerAngles = Vector3.zero;

    HOTween.To(adboardSprite.transform, 0.5f, new TweenParms().Prop("localPosition", new PlugVector3Y(-fallinHeight, true)).Ease(EaseType.EaseInCirc));
    HOTween.To(adboardSprite.transform, 0.5f, new TweenParms().Prop("localRotation", rotation).Ease(EaseType.EaseInCirc));
    HOTween.To(adboardSprite, 0.3f, new TweenParms().Prop("alpha", 1f));

    Invoke("ShowCrack", 0.5f);
  }

  private void ShowCrack() {
    GameManager.Instance.Play("crash_obj");
    crackSprite.gameObject.SetActive(true);
  }

  public void OnEngineStart() {
    MainManager.Instance.OnEngineStart();
  }


  /// <summary>
  /// CancelInvoke stops a loop that is already running, so repeated calls never run two blink loops
  /// at once.
  /// </summary>
  public void EngineStart() {
    CancelInvoke("EngineStartEffect");
    engineStartEffectCount = 0;    
    EngineStartEffect();
  }

  private void EngineStartEffect() {    
    // With a total of 4, steps 0–3 fade in, out, in, out, and step 4 shows the final sprite and
    // schedules nothing, ending the loop.
    if (engineStartEffectCount == MainManager.Instance.engineEffectTotalcount) {
      btnStartSprite.spriteName = "btn_start_225x224_3";    
      btnStartSprite.MakePixelPerfect();
      engineStartEffectCount++;
      return;
    }
    
    btnStartSprite.spriteName = "btn_start_225x224_2";
    btnStartSprite2.gameObject.SetActive(true);
    // Each tween lasts engineEffectTime, the same as the Invoke interval below, so each fade ends
    // as the next step begins.
    HOTween.To(btnStartSprite2, MainManager.Instance.engineEffectTime, new TweenParms().Prop("alpha", engineStartEffectCount % 2 == 0 ? 1f : 0f).Ease(engineStartEffectCount % 2 == 0 ? EaseType.EaseOutCirc : EaseType.EaseInCirc));
    if (gameMode == GameMode.HUNT && zombieSprite != null) {
      HOTween.To(zombieSprite2, MainManager.Instance.engineEffectTime, new TweenParms().Prop("alpha", engineStartEffectCount % 2 == 0 ? 1f : 0f).Ease(engineStartEffectCount % 2 == 0 ? EaseType.EaseOutCirc : EaseType.EaseInCirc));
      HOTween.To(zombieHandLeftSprite2, MainManager.Instance.engineEffectTime, new TweenParms().Prop("alpha", engineStartEffectCount % 2 == 0 ? 1f : 0f).Ease(engineStartEffectCount % 2 == 0 ? EaseType.EaseOutCirc : EaseType.EaseInCirc));
      HOTween.To(zombieHandRightSprite2, MainManager.Instance.engineEffectTime, new TweenParms().Prop("alpha", engineStartEffectCount % 2 == 0 ? 1f : 0f).Ease(engineStartEffectCount % 2 == 0 ? EaseType.EaseOutCirc : EaseType.EaseInCirc));
    }
    // Resizes the button to the native size of the sprite just assigned.
    btnStartSprite.MakePixelPerfect();

    engineStartEffectCount++;
    Invoke("EngineStartEffect", MainManager.Instance.engineEffectTime);
  }
}
