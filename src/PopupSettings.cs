/*
 * Options popup that reads and writes the sound, effect and notification toggles in PlayerPrefs.
 * It also cycles the language, opens flag selection, adjusts tilt sensitivity and picks a control
 * scheme on a three-page centered grid. Awake hooks up the grid's centering callback and fills
 * every label through SetText, which OnEnable and OnLanguage also rerun after the text changes.
 * Control selection has two stages: until InitControl sets isInit, centering only updates labels,
 * arrows and page dots; after that, each centering also writes GameManager's control type.
 */
using UnityEngine;
using Exts;

public class PopupSettings : Popup
{
    public GameObject bgmCheck;
    public GameObject effectCheck;
    public GameObject pushCheck;
    public UILabel bgmLabel;
    public UILabel effectLabel;
    public UILabel pushLabel;
    public UILabel optionTitleLabel;
    public UILabel versionLabel;
    public UILabel btnContactLabel;
    public UILabel btnLoginOutLabel;
    public UILabel controlLabel;
    public UILabel controlDescLabel;
    public Transform controlTiltingTransform;
    public Transform controlPadLeftTransform;
    public Transform controlPadRightTransform;
    public GameObject btnRightObj;
    public GameObject btnLeftObj;
    public UISprite dotSprite1;
    public UISprite dotSprite2;
    public UISprite dotSprite3;
    public UICenterOnChild grid;
    /// <summary>
    /// False until InitControl runs. It decides whether GridOnCenter stores the centered scheme as
    /// the control type.
    /// </summary>
    bool isInit;
    public GameObject googleLoginBtn;
    public GameObject gameCenterLoginBtn;
    public UILabel languageLabel;
    public UILabel flagLabel;
    public UISprite languageSprite;
    public UISprite flagSprite;
    public UILabel sensiLabel;
    /// <summary>
    /// Tilt sensitivity shown in sensiLabel. The up and down handlers keep it between 1 and
    /// sensiStepMax, and it is written back on every change and again on Close.
    /// </summary>
    public int currentSensi;

    public void GoogleLogin ()
    {
        UIManager.Instance.OpenLoadingSmall ();
        GPGSManager.Instance.ConnectService ();
    }

    public override void Awake ()
    {
        base.Awake ();
        isInit = false;
        // Registered before SetText and InitControl, so the first centering already reaches
        // GridOnCenter.
        grid.onCenter = GridOnCenter;
        SetText ();
        // If DriveManager is not available yet, the first centering is retried once after 0.1
        // seconds, calling InitControl by name through Invoke.
        if (DriveManager.Instance != null) {
            InitControl ();
        } else {
            Invoke ("InitControl", 0.1f);
        }
        GameManager.Instance.HalfBannerOff ();
    }

    public void SetText ()
    {

        // The Google login button appears only when Play services are not connected.
        googleLoginBtn.SetActive (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED);
        if (gameCenterLoginBtn != null) {
            gameCenterLoginBtn.SetActive (false);
        }
        // BGM and effect get no default here, so a missing key reads as 0 and shows unchecked.
        // Notification is set to 1 first, so it starts checked.
        bgmCheck.SetActive (PlayerPrefs.GetInt ("SettingBGM") == 1);
        effectCheck.SetActive (PlayerPrefs.GetInt ("SettingEffect") == 1);
        if (!PlayerPrefs.HasKey ("SettingNotification")) {
            PlayerPrefs.SetInt ("SettingNotification", 1);
        }
        pushCheck.SetActive (PlayerPrefs.GetInt ("SettingNotification") == 1);

        btnContactLabel.text = GameManager.Instance.GetTextKey ("option_ask");
        bgmLabel.text = GameManager.Instance.GetTextKey ("option_bgm");
        effectLabel.text = GameManager.Instance.GetTextKey ("option_effect");
        pushLabel.text = GameManager.Instance.GetTextKey ("option_push");
        versionLabel.text = "Ver." + GameManager.Instance.version;
        languageLabel.text = GameManager.Instance.GetTextKey ("option_language");
        flagLabel.text = GameManager.Instance.GetTextKey ("option_flag");

        // EN and any locale not listed here fall back to the US sprite.
        switch (GameManager.Instance.locale) {
        case Locale.KR:
            languageSprite.spriteName = "ko_KR";
            break;
        case Locale.JP:
            languageSprite.spriteName = "ja_JP";
            break;
        case Locale.ID:
            languageSprite.spriteName = "language_ID";
            break;
        default:
            languageSprite.spriteName = "language_US";
            break;
        }

        // The flag sprite is named after the LocaleKey enum member whose value equals the stored
        // flag.
        flagSprite.spriteName = ((LocaleKey)GameManager.Instance.playerData.flag).ToString ();

        // A control type outside these three leaves both control labels as they were.
        switch (GameManager.Instance.controlType) {
        case ControlType.TILTING:
            controlLabel.text = GameManager.Instance.GetTextKey ("control_info_tilting");
            controlDescLabel.text = GameManager.Instance.GetTextKey ("option_control_tilting");
            break;
        case ControlType.PAD_LEFT:
            controlLabel.text = GameManager.Instance.GetTextKey ("control_info_touch_l");
            controlDescLabel.text = GameManager.Instance.GetTextKey ("option_control_button");
            break;
        case ControlType.PAD_RIGHT:
            controlLabel.text = GameManager.Instance.GetTextKey ("control_info_touch_r");
            controlDescLabel.text = GameManager.Instance.GetTextKey ("option_control_button");
            break;
        }

        currentSensi = GameManager.Instance.GetTiltingSensitive ();
        sensiLabel.text = currentSensi.ToString ();
    }

    void InitControl ()
    {
        isInit = true;
        // isInit is set before centering, so the centering from this call is allowed to store the
        // control type.
        SetControl (GameManager.Instance.controlType);
    }

    void GridOnCenter (GameObject centeredObject)
    {
        GameManager.DebugLog ("GridOnCenter   " + centeredObject);
        // Each page hides the arrow that would lead past either end of the three pages and marks
        // its own page dot. MakePixelPerfect after each sprite change resizes the dot to fit its
        // new sprite.
        if (centeredObject == controlTiltingTransform.gameObject) {
            controlLabel.text = GameManager.Instance.GetTextKey ("control_info_tilting");
            btnLeftObj.SetActive (false);
            btnRightObj.SetActive (true);
            controlDescLabel.text = GameManager.Instance.GetTextKey ("option_control_tilting");
            dotSprite1.spriteName = "pagedots_select";
            dotSprite1.MakePixelPerfect ();
            dotSprite2.spriteName = "pagedots";
            dotSprite2.MakePixelPerfect ();
            dotSprite3.spriteName = "pagedots";
            dotSprite3.MakePixelPerfect ();
            if (isInit) {
                GameManager.Instance.controlType = ControlType.TILTING;
            }
        } else if (centeredObject == controlPadLeftTransform.gameObject) {
            controlLabel.text = GameManager.Instance.GetTextKey ("control_info_touch_l");
            btnLeftObj.SetActive (true);
            btnRightObj.SetActive (true);
            controlDescLabel.text = GameManager.Instance.GetTextKey ("option_control_button");
            dotSprite1.spriteName = "pagedots";
            dotSprite1.MakePixelPerfect ();
            dotSprite2.spriteName = "pagedots_select";
            dotSprite2.MakePixelPerfect ();
            dotSprite3.spriteName = "pagedots";
            dotSprite3.MakePixelPerfect ();
            if (isInit) {
                GameManager.Instance.controlType = ControlType.PAD_LEFT;
            }
        } else if (centeredObject == controlPadRightTransform.gameObject) {
            controlLabel.text = GameManager.Instance.GetTextKey ("control_info_touch_r");
            btnLeftObj.SetActive (true);
            btnRightObj.SetActive (false);
            controlDescLabel.text = GameManager.Instance.GetTextKey ("option_control_button");            
            dotSprite1.spriteName = "pagedots";
            dotSprite1.MakePixelPerfect ();
            dotSprite2.spriteName = "pagedots";
            dotSprite2.MakePixelPerfect ();
            dotSprite3.spriteName = "pagedots_select";
            dotSprite3.MakePixelPerfect ();
            if (isInit) {
                GameManager.Instance.controlType = ControlType.PAD_RIGHT;
            }
        }
    }

    void SetControl (ControlType control)
    {
        // Only the three listed types move the grid. Any other value, such as one stepped past
        // either end, leaves the grid where it is.
        switch (control) {
        case ControlType.TILTING:
            grid.CenterOn (controlTiltingTransform);
            break;
        case ControlType.PAD_LEFT:
            grid.CenterOn (controlPadLeftTransform);
            break;
        case ControlType.PAD_RIGHT:
            grid.CenterOn (controlPadRightTransform);
            break;
        }
    }

    void SetControlObj (GameObject obj, bool isEnable)
    {
        // Enabled objects get a white background with their selected child shown; disabled ones
        // turn gray with it hidden.
        obj.transform.FindChild ("bg").GetComponent<UISprite> ().color = isEnable ? Color.white : Color.gray;
        obj.transform.FindChild ("selected").gameObject.SetActive (isEnable);
    }

    public void OnControlLeft ()
    {
        // Steps to the neighbouring enum value. controlType itself changes only later, when the
        // recentered page reaches GridOnCenter with isInit set.
        SetControl (GameManager.Instance.controlType - 1);
    }

    public void onControlRight ()
    {
        SetControl (GameManager.Instance.controlType + 1);
    }

    public void onEffect ()
    {
        // The toggle is stored as 0 or 1: 0 becomes 1 and any other value becomes 0. The checkmark
        // then mirrors the stored value.
        PlayerPrefs.SetInt ("SettingEffect", PlayerPrefs.GetInt ("SettingEffect") == 0 ? 1 : 0);
        effectCheck.SetActive (PlayerPrefs.GetInt ("SettingEffect") == 1);
    }

    public void onBGM ()
    {
        PlayerPrefs.SetInt ("SettingBGM", PlayerPrefs.GetInt ("SettingBGM") == 0 ? 1 : 0);
        bgmCheck.SetActive (PlayerPrefs.GetInt ("SettingBGM") == 1);

        // Runs after the new BGM value has been stored.
        GameManager.Instance.SetBGMMute ();
    }

    public void onPush ()
    {
        PlayerPrefs.SetInt ("SettingNotification", PlayerPrefs.GetInt ("SettingNotification") == 0 ? 1 : 0);
        pushCheck.SetActive (PlayerPrefs.GetInt ("SettingNotification") == 1);
    }

    public void onMail ()
    {
        Application.OpenURL ("https://game.nanoo.so/Deadly");
    }

    public void OnLanguage ()
    {
        Locale locale;
        // Cycles through the locales in enum order and wraps from ID back to EN. The choice is
        // also saved under SettingLocale.
        if (GameManager.Instance.locale < Locale.ID) {
            locale = GameManager.Instance.locale + 1;
        } else {
            locale = Locale.EN;
        }
        GameManager.Instance.SetLanguage (locale);
        PlayerPrefs.SetInt ("SettingLocale", (int)locale);
        // The player info refresh is skipped when no MainManager instance exists.
        if (MainManager.Instance != null) {
            MainManager.Instance.UpdatePlayerInfo ();
        }
        SetText ();
    }

    public void OnFlag ()
    {
        UIManager.Instance.OpenSettingLocale (false);
    }

    void OnEnable ()
    {
        // Text is reloaded before SetText, so the labels use the current language each time the
        // popup is shown.
        GameManager.Instance.LoadText ();
        if (MainManager.Instance != null) {
            MainManager.Instance.UpdatePlayerInfo ();
        }
        SetText ();
    }

    public void OnSensiUp ()
    {
        // Increments stop at sensiStepMax. With a maximum of 10, a value of 10 stays at 10.
        if (currentSensi >= GameManager.Instance.sensiStepMax) {
            return;
        }

        currentSensi++;
        GameManager.Instance.SetTiltingSensitive (currentSensi);

        sensiLabel.text = currentSensi.ToString ();
    }

    public void OnSensiDown ()
    {
        // Decrements stop at 1, the lowest value shown.
        if (currentSensi <= 1) {
            return;
        }

        currentSensi--;
        GameManager.Instance.SetTiltingSensitive (currentSensi);

        sensiLabel.text = currentSensi.ToString ();
    }

    public override void Close ()
    {
        base.Close ();
        // Sensitivity is stored once more after the base close.
        GameManager.Instance.SetTiltingSensitive (currentSensi);
    }

    public void TesetReset ()
    {
        // Only after the player confirms does it close this popup and then reset the player.
        UIManager.Instance.OpenMessage ("really reset?", PopupType.MESSAGE_CONFIRM, () => {
            Close ();
            GameManager.Instance.TestResetPlayer ();
        });
    }
}
