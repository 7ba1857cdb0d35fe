/*
 * Manages one persistent UI root that spawns popup, loading and tutorial-arrow prefabs from
 * Resources as children of its own transform, and tracks which popup is in front. At most one
 * popup is held in currentPopup. Many open methods hide that popup and push it onto tempPopup, and
 * ClosePopup pops the last pushed entry back into view, so popups behave as a last-in-first-out
 * stack. Input is gated through camera event masks rather than by disabling objects: PageActive
 * switches the page camera of the current level, and PopupActive switches the popup camera uiCam.
 * A loading overlay is tracked separately in loadingOnStage, and tutorial arrows sit in their own
 * list so they can be cleared without touching popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour {
	/// <summary>
	/// Cached singleton reference, filled lazily by Instance, so it stays null until the first
	/// access.
	/// </summary>
	private static UIManager instance;
	
	/// <summary>
	/// Lazy singleton accessor. The first call looks for an existing UIManager in the scene. Only
	/// if none is found does it instantiate the Prefabs/UIManager resource and take its UIManager
	/// component. The result is then marked to survive scene loads, so later calls return the same
	/// object without searching again.
	/// </summary>
	public static UIManager Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(UIManager)) as UIManager;

				if(instance == null) {
					GameObject obj = Instantiate(Resources.Load("Prefabs/UIManager")) as GameObject;
					// The clone is renamed so it carries the plain name instead of Unity's default
					// "(Clone)" suffix.
					obj.name = "UIManager";
					instance = obj.GetComponent<UIManager>();
				}
				DontDestroyOnLoad(instance);
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Has no body; calling it through Instance is enough to run the lazy creation above.
	/// </summary>
	public void Init() {
	}
	
	// Load popups
	public UICamera uiCam;
    /// <summary>
    /// Templates loaded once in Awake. If a path does not resolve, the field stays null and the
    /// matching loading opener does nothing.
    /// </summary>
    GameObject loadingObject;
    GameObject loadingSmallObject;
    /// <summary>
    /// The loading overlay currently shown, full or small; it is non-null only while an overlay is
    /// up, which blocks a second one.
    /// </summary>
    GameObject loadingOnStage;

    GameObject tutoArrowObject;
	
	/// <summary>
	/// The popup in front, at most one object; earlier popups that were hidden rather than
	/// destroyed wait in tempPopup.
	/// </summary>
	GameObject currentPopup;
	
	/// <summary>
	/// Stack of hidden popups, pushed at the end and popped from the end by ClosePopup; entries
	/// stay inactive until popped.
	/// </summary>
	List<GameObject> tempPopup = new List<GameObject>();
    /// <summary>
    /// Arrows currently on screen, in creation order; CloseArrowIndex addresses them by this order.
    /// </summary>
    List<PopupTutoArrow> currentTutoArrow = new List<PopupTutoArrow>();

	/// <summary>
	/// Loads the loading and arrow templates before any open call can need them.
	/// </summary>
	void Awake() {
		loadingObject = Resources.Load("Prefabs/Popup/Loading") as GameObject;
		loadingSmallObject = Resources.Load("Prefabs/Popup/Loading_small") as GameObject;
        tutoArrowObject = Resources.Load("Prefabs/Popup/tuto_arrow") as GameObject;
	}
	
	void Start() {
        GameManager.Instance.PlayRandomBGM();
	}

    /// <summary>
    /// Searches only the hidden stack, not currentPopup, for the first entry carrying
    /// PopupJobSelect, then removes and destroys it. The front popup and the order of the remaining
    /// stack are left unchanged. Nothing happens when no entry matches.
    /// </summary>
    public void CloseSelectJobPopup()
    {
        GameObject popup = null;
        for (int i = 0; i < tempPopup.Count; i++)
        {
            PopupJobSelect p = tempPopup[i].GetComponent<PopupJobSelect>();
            if (p != null)
            {
                popup = tempPopup[i];
                break;
            }
        }

        if (popup != null)
        {
            tempPopup.Remove(popup);
            Destroy(popup);
        }
    }

    /// <summary>
    /// Same search as CloseSelectJobPopup, matching on PopupDailyBonus instead.
    /// </summary>
    public void CloseDailyBonusPopup()
    {
        GameObject popup = null;
        for (int i = 0; i < tempPopup.Count; i++)
        {
            PopupDailyBonus p = tempPopup[i].GetComponent<PopupDailyBonus>();
            if (p != null)
            {
                popup = tempPopup[i];
                break;
            }
        }

        if (popup != null)
        {
            tempPopup.Remove(popup);
            Destroy(popup);
        }
    }

    /// <summary>
    /// Shows the full loading overlay unless an overlay is already up; the full and small overlays
    /// share loadingOnStage, so only one of them can exist at a time. Tutorial arrows are cleared
    /// first. Both the page and popup cameras then stop receiving events, so nothing behind the
    /// overlay can be tapped.
    /// </summary>
    public void OpenLoading()
    {
        if (loadingOnStage != null)
            return;

        if(currentTutoArrow != null)
            CloseTutoArrow();

        if (loadingObject)
        {
            PageActive(false);
            PopupActive(false);

            // The template is scaled to the manager's scale before cloning. The clone is then
            // reset to scale one and centred after parenting, because assigning Transform.parent
            // keeps the world transform by default.
            loadingObject.transform.localScale = transform.localScale;
            loadingOnStage = Instantiate(loadingObject) as GameObject;
            loadingOnStage.transform.parent = transform;
            loadingOnStage.transform.localScale = Vector3.one;
            loadingOnStage.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Popup input is restored unconditionally, even when no overlay was open. The overlay closes
    /// through its own Popup component, and the field is cleared so a new overlay can be opened.
    /// Page input comes back only when nothing is in front and the stack is empty; with one hidden
    /// popup in tempPopup, the page stays blocked.
    /// </summary>
    public void CloseLoading()
    {
        PopupActive(true);
        if (loadingOnStage)
        {
            loadingOnStage.GetComponent<Popup>().Close();
            loadingOnStage = null;
        }
        if (currentPopup == null && tempPopup.Count == 0)
            PageActive(true);
    }



    /// <summary>
    /// Same as OpenLoading but with the small template; because it shares loadingOnStage,
    /// CloseLoading removes either kind.
    /// </summary>
    public void OpenLoadingSmall()
    {
        if (loadingOnStage != null)
            return;

        if (currentTutoArrow != null)
            CloseTutoArrow();

        if (loadingSmallObject)
        {
            PageActive(false);
            PopupActive(false);

            loadingSmallObject.transform.localScale = transform.localScale;
            loadingOnStage = Instantiate(loadingSmallObject) as GameObject;
            loadingOnStage.transform.parent = transform;
            loadingOnStage.transform.localScale = Vector3.one;
            loadingOnStage.transform.localPosition = Vector3.zero;
        }
    }
	
	/// <summary>
	/// Gates input on the page beneath the popups, for whichever level GameManager reports. MAIN
	/// delegates to MainManager, while DRIVE and SPLASH set the page camera's event mask directly.
	/// Any other level is left untouched.
	/// </summary>
	public void PageActive(bool active) {
		switch(GameManager.Instance.currentLevel) {
			case CustomLevel.MAIN:
				if(MainManager.Instance != null) {
					MainManager.Instance.SetActive(active);
				}
				break;
            case CustomLevel.DRIVE:
                if (DriveManager.Instance != null)
                {
                    // Mathf.Pow(2, 10) gives 1024, a mask with only layer 10 set. It is applied
                    // only when active is true and no popup is in front; otherwise the mask is 0
                    // and the camera ignores all events, so PageActive(true) with a popup open
                    // still leaves the page blocked.
                    DriveManager.Instance.uiCam.GetComponent<UICamera>().eventReceiverMask = active && currentPopup == null ? (LayerMask)(int)Mathf.Pow(2, 10) : (LayerMask)0;
                }
                break;
            case CustomLevel.SPLASH:
                // The splash page camera is reached by name, as the UICamera on the first child of
                // the object called "UI Root (2D)", so renaming that object or reordering its
                // children changes which camera is found.
                GameObject.Find("UI Root (2D)").transform.GetChild(0).GetComponent<UICamera>().eventReceiverMask = active && currentPopup == null ? (LayerMask)(int)Mathf.Pow(2, 10) : (LayerMask)0;
                break;
		}
	}
	
	public void PopupActive(bool active) {
		// Mathf.Pow(2, 11) is 2048, a mask with only layer 11 set, so uiCam reacts only to objects
		// on layer 11 when active and to nothing otherwise.
		uiCam.eventReceiverMask = active ? (LayerMask)(int)Mathf.Pow(2, 11) : (LayerMask)0;
	}

    /// <summary>
    /// Spawns a message_small popup that is not recorded in currentPopup or tempPopup. It therefore
    /// neither hides the front popup nor blocks input, and ClosePopupAll does not remove it.
    /// </summary>
    public void OpenSmallMessage(string message)
    {
        GameObject popup = Resources.Load("Prefabs/Popup/message_small") as GameObject;
        popup.transform.localScale = transform.localScale;

        GameObject obj = Instantiate(popup) as GameObject;
        obj.transform.parent = transform;

        obj.transform.localScale = Vector3.one;
        // Offset by -10 on local z, unlike the popups placed at the local origin.
        obj.transform.localPosition = new Vector3(0, 0, -10);
        // The shared template is put back to scale one after cloning; the popup openers below
        // repeat this same load, scale, clone and reset sequence.
        popup.transform.localScale = Vector3.one;

        obj.GetComponent<PopupMessageSmall>().SetMessage(message);
    }
	
	/// <summary>
	/// The shorter overloads default to PopupType.MESSAGE where no type is given, no second
	/// callback and empty button labels, then forward to the full overload.
	/// </summary>
	public void OpenMessage(string message) {
		OpenMessage(message, PopupType.MESSAGE, null, null, string.Empty, string.Empty);
	}

    public void OpenMessage(string message, MessageConfirmCallback callback)
    {
        OpenMessage(message, PopupType.MESSAGE, callback, null, string.Empty, string.Empty);
	}
	
	public void OpenMessage(string message, PopupType popupType, MessageConfirmCallback callback) {
		OpenMessage(message, popupType, callback, null, string.Empty, string.Empty);
	}
	
	public void OpenMessage(string message, PopupType popupType, MessageConfirmCallback callback, MessageConfirmCallback callback2) {
		OpenMessage(message, popupType, callback, callback2, string.Empty, string.Empty);
	}
	
	/// <summary>
	/// If the front popup is already a message with identical text, the call returns without
	/// opening a duplicate. Otherwise the front popup is hidden and pushed, and a new message popup
	/// becomes currentPopup. Page input is switched off before the duplicate check, so it is off
	/// even when the call returns early.
	/// </summary>
	public void OpenMessage(string message, PopupType popupType, MessageConfirmCallback callback, MessageConfirmCallback callback2, string btn1Label, string btn2Label) {
		PageActive(false);
		
		if(currentPopup != null) {
            if (currentPopup.GetComponent<PopupMessage>() != null && currentPopup.GetComponent<PopupMessage>().messageLabel.text == message)
            {
                return;
            }
            tempPopup.Add(currentPopup);
            currentPopup.SetActive(false);
        }
		
		GameObject popup = Resources.Load("Prefabs/Popup/message") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;
		
		currentPopup.GetComponent<PopupMessage>().SetMessage(message, popupType, callback, callback2, btn1Label, btn2Label);
	}

	/// <summary>
	/// Unlike the stacking openers, this assigns currentPopup without hiding or pushing the
	/// previous one, so an earlier front popup stays visible but is no longer tracked as current.
	/// </summary>
	public void OpenQuit() {
		PageActive(false);

		GameObject popup = Resources.Load("Prefabs/Popup/quit") as GameObject;
		popup.transform.localScale = transform.localScale;

		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Stacking opener: it hides and pushes the front popup, clears the field, then makes the
	/// ranking prefab the new front. The openers through OpenNewRanking follow the same pattern
	/// with a different prefab.
	/// </summary>
	public void OpenRanking() {
		PageActive(false);
		
		if(currentPopup != null) {
			tempPopup.Add(currentPopup);
			currentPopup.SetActive(false);
            currentPopup = null;
		}
		
		GameObject popup = Resources.Load("Prefabs/Popup/ranking") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;
	}

    public void OpenPromotion()
    {
        PageActive(false);

        if (currentPopup != null)
        {
            tempPopup.Add(currentPopup);
            currentPopup.SetActive(false);
            currentPopup = null;
        }

        GameObject popup = Resources.Load("Prefabs/Popup/promotion") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = new Vector3(0, 0, -10);
        popup.transform.localScale = Vector3.one;
    }

    public void OpenDailyBonus()
    {
        PageActive(false);

        if (currentPopup != null)
        {
            tempPopup.Add(currentPopup);
            currentPopup.SetActive(false);
            currentPopup = null;
        }

        GameObject popup = Resources.Load("Prefabs/Popup/daily_bonus") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = new Vector3(0, 0, -10);
        popup.transform.localScale = Vector3.one;
    }

    public void OpenStartItem()
    {
        PageActive(false);

        if (currentPopup != null)
        {
            tempPopup.Add(currentPopup);
            currentPopup.SetActive(false);
            currentPopup = null;
        }

        GameObject popup = Resources.Load("Prefabs/Popup/start_item") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = new Vector3(0, 0, -10);
        popup.transform.localScale = Vector3.one;
    }
    
	public void OpenShop(ShopItemType shopType) {
		PageActive(false);
		
		if(currentPopup != null) {
			tempPopup.Add(currentPopup);
			currentPopup.SetActive(false);
            currentPopup = null;
		}
		
		GameObject popup = Resources.Load("Prefabs/Popup/shop") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;
		
		// The shop content is chosen from the caller's ShopItemType once the popup exists, so
		// PopupShop must sit on the prefab root for GetComponent to find it.
		currentPopup.GetComponent<PopupShop>().OpenShop(shopType);
	}

	public void OpenCarInfo(CarData data) {
		PageActive(false);
		
		if(currentPopup != null) {
			tempPopup.Add(currentPopup);
			currentPopup.SetActive(false);
            currentPopup = null;
		}
		
		GameObject popup = Resources.Load("Prefabs/Popup/car_info") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;

		// The car data is handed over after instantiation; the same applies to OpenCarShop with
		// PopupCarShop.
		currentPopup.GetComponent<PopupCarInfo>().SetData(data);
	}
	
	public void OpenCarShop(CarData data) {
		PageActive(false);
		
		if(currentPopup != null) {
			tempPopup.Add(currentPopup);
			currentPopup.SetActive(false);
            currentPopup = null;
		}
		
		GameObject popup = Resources.Load("Prefabs/Popup/car_shop") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;
		
		currentPopup.GetComponent<PopupCarShop>().SetData(data);
	}
	
	public void OpenNewRecord() {
		PageActive(false);
		
		if(currentPopup != null) {
			tempPopup.Add(currentPopup);
			currentPopup.SetActive(false);
            currentPopup = null;
		}
		
		GameObject popup = Resources.Load("Prefabs/Popup/share") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = new Vector3(0, 0, -10);
		popup.transform.localScale = Vector3.one;		
	}

    public void OpenNewRanking(int rank)
    {
        PageActive(false);

        if (currentPopup != null)
        {
            tempPopup.Add(currentPopup);
            currentPopup.SetActive(false);
            currentPopup = null;
        }

        // Loads the same share prefab as OpenNewRecord.
        GameObject popup = Resources.Load("Prefabs/Popup/share") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = new Vector3(0, 0, -10);
        popup.transform.localScale = Vector3.one;
    }
	
	/// <summary>
	/// Creates the result popup first and decides its place afterwards. If another popup is in
	/// front, the result is hidden and appended to tempPopup; otherwise it becomes currentPopup.
	/// For example, with stack [A] and B in front, the stack becomes [A, R], and closing B through
	/// ClosePopup brings R into view before A.
	/// </summary>
	public void OpenResult(int currentRecord) {
		PageActive(false);

		GameObject popup = Resources.Load("Prefabs/Popup/result") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		GameObject g = Instantiate(popup) as GameObject;
		g.transform.parent = transform;
		g.transform.localScale = Vector3.one;
		g.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		
		g.GetComponent<PopupResult>().SetData(currentRecord);

		if(currentPopup != null) {
			tempPopup.Add(g);
			g.SetActive(false);
		} else {
			currentPopup = g;
		}
	}
	
	/// <summary>
	/// Like OpenQuit, this opener, OpenStageInfo and OpenPlayerLicense replace currentPopup
	/// directly without stacking, and place the popup at the local origin.
	/// </summary>
	public void OpenMail() {
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/mail") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}

	public void OpenStageInfo(int stage) {
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/mission_main") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}

	public void OpenPlayerLicense(UserData data) {
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/license") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

		currentPopup.GetComponent<PopupLicense>().SetData(data);
	}

    /// <summary>
    /// Returns the front popup or null; hidden stacked popups are not exposed.
    /// </summary>
    public GameObject GetCurrentPopup()
    {
        return currentPopup;
    }
	
	/// <summary>
	/// Destroys every stacked popup and the front one, leaving both empty. The page and popup input
	/// masks are not changed here.
	/// </summary>
	public void ClosePopupAll() {
		for(int i = 0; i < tempPopup.Count; i++) {
			Destroy(tempPopup[i]);
		}
		
		tempPopup.Clear();
		
		if(currentPopup != null) {
			Destroy(currentPopup);
			currentPopup = null;
		}
	}
	
	/// <summary>
	/// Called with the popup being closed, but it only updates bookkeeping and input and never
	/// destroys that object. With a non-empty stack, the last pushed popup is reactivated and
	/// becomes currentPopup, whichever popup was passed. With an empty stack, the current reference
	/// is cleared only when it matches the caller, and in the DRIVE level a paused game is resumed
	/// once nothing is in front.
	/// </summary>
	public void ClosePopup(Popup popup) {
		if(tempPopup != null && tempPopup.Count > 0) {
            currentPopup =  tempPopup[tempPopup.Count - 1];
            if (currentPopup != null)
                currentPopup.SetActive(true);
			tempPopup.RemoveAt(tempPopup.Count - 1);
		} else {
            if(popup.gameObject == currentPopup)
                currentPopup = null;

            if (currentPopup == null && GameManager.Instance.currentLevel == CustomLevel.DRIVE && DriveManager.Instance.isPause)
            {
                DriveManager.Instance.Pause(false);
            }
		}
		
		// Page input returns only when nothing is in front. Example: with stack [A] and B in
		// front, closing B makes A current, so PageActive(false) keeps the page blocked.
		PageActive(currentPopup == null);
	}

	/// <summary>
	/// Guarded opener: like OpenResumeGame, OpenPause and OpenViewType, it does nothing while any
	/// popup is in front instead of stacking.
	/// </summary>
	public void OpenMissionGame() {
        if (currentPopup != null)
            return;

		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/select_friends") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}

	public void OpenResumeGame() {
        if (currentPopup != null)
            return;

		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/resume") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}

    /// <summary>
    /// The tutorial openers replace currentPopup without stacking and call PageActive only after
    /// instantiating. Passing false yields a zero mask in every branch, so this order does not
    /// change the result.
    /// </summary>
    public void OpenTutorialControl()
    {
        GameObject popup = Resources.Load("Prefabs/Popup/tutorial_control") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;

        PageActive(false);
    }

    public void OpenTutorial()
    {
        GameObject popup = Resources.Load("Prefabs/Popup/tutorial") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;

        PageActive(false);
    }

    public void OpenTutorialCollision(int index)
    {
        GameObject popup = Resources.Load("Prefabs/Popup/tutorial_collision") as GameObject;
        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;

        PageActive(false);

        currentPopup.GetComponent<PopupTutorialCollision>().SetIndex(index);
    }
	
	public void OpenPause() {
        if (currentPopup != null)
            return;

		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/pause") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Stacking variant that hides and pushes the front popup without clearing the field, which the
	/// new popup overwrites right after. OpenSettings, OpenSelectType, OpenNotice and
	/// OpenSelectLanguage do the same.
	/// </summary>
	public void OpenSettingLocale(bool isLocale) {
		if(currentPopup != null) {
            currentPopup.SetActive(false);
            tempPopup.Add(currentPopup);
		}

		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/setting_locale") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

		// SetFlag runs on the new popup once it is the front one.
		currentPopup.GetComponent<PopupSettingLocale>().SetFlag();
	}

	public void OpenSettings() {
		if(currentPopup != null) {
            currentPopup.SetActive(false);
            tempPopup.Add(currentPopup);
		}

		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/settings") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Defaults to a non-inverted arrow.
	/// </summary>
	public void SetTutoArrow(string desc, Vector3 pos) {
		SetTutoArrow(desc, pos, false);
	}
	
	/// <summary>
	/// An arrow is skipped when one already exists at the same position with the same label text.
	/// Vector3.Equals compares components exactly, so a position that differs by any amount counts
	/// as new. The new arrow is tracked only if its prefab carries PopupTutoArrow.
	/// </summary>
	public void SetTutoArrow(string desc, Vector3 pos, bool isInverse) {
        GameManager.DebugLog("SetTutoArrow   " + desc + "//" + pos);
        if (currentTutoArrow.Count > 0)
        {
            bool has = false;
            for (int i = 0; i < currentTutoArrow.Count; i++)
            {
                GameManager.DebugLog(i + " || " + currentTutoArrow[i].thisPos + " || " + pos);
                if (currentTutoArrow[i].thisPos.Equals(pos) && desc.Equals(currentTutoArrow[i].label.text))
                {
                    GameManager.DebugLog("!!!!!!!!!!!!!!!!!!!!!!");
                    has = true;
                    break;
                }
            }
            if (has) return;
        }

		GameObject obj = Instantiate(tutoArrowObject) as GameObject;
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		PopupTutoArrow p = obj.GetComponent<PopupTutoArrow>();
		if(p != null) {
            currentTutoArrow.Add(p);
			p.SetArrow(desc, pos, isInverse);
		}
	}
	
	/// <summary>
	/// Destroys every tracked arrow and empties the list; an empty list returns at once.
	/// </summary>
	public void CloseTutoArrow() {
        if (currentTutoArrow.Count < 1) return;
        for (int i = 0; i < currentTutoArrow.Count; i++)
        {
            Destroy(currentTutoArrow[i].gameObject);
        }
        currentTutoArrow.Clear();
	}

    /// <summary>
    /// Removes one arrow by list position; an index at or past the count is ignored. Later arrows
    /// shift down by one, so closing index 0 twice removes the first two arrows.
    /// </summary>
    public void CloseArrowIndex(int index)
    {
        GameManager.DebugLog(currentTutoArrow.Count);
        if (currentTutoArrow.Count > index)
        {
            GameObject g = currentTutoArrow[index].gameObject;
            currentTutoArrow.RemoveAt(index);
            GameManager.DebugLog(g);
            Destroy(g);
        }
    }
	
	/// <summary>
	/// Destroys the front popup instead of stacking it, shows the title prefab in its place and
	/// hands its TitleManager to GameManager. The hidden stack is left as it is.
	/// </summary>
	public void OpenTitle() {
		if(currentPopup != null) {
			Destroy(currentPopup);
			currentPopup = null;
		}
		
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/title") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

        GameManager.Instance.title = currentPopup.GetComponent<TitleManager>();
	}
	
	public void OpenSelectType() {
		if(currentPopup != null) {
            currentPopup.SetActive(false);
            tempPopup.Add(currentPopup);
		}
		
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/select_job") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		
		// SetSelect is applied after stacking, so closing this popup through ClosePopup brings the
		// previous one back.
		currentPopup.GetComponent<PopupJobSelect>().SetSelect();
	}
	
	/// <summary>
	/// Uses the same select_job prefab as OpenSelectType, but opens only when nothing is in front
	/// and calls SetView instead of SetSelect.
	/// </summary>
	public void OpenViewType() {
		if(currentPopup != null)
			return;

		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/select_job") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;

		currentPopup.GetComponent<PopupJobSelect>().SetView();
	}

	public void OpenNotice() {
		if(currentPopup != null) {
            currentPopup.SetActive(false);
            tempPopup.Add(currentPopup);
		}
		
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/notice") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}
	
	public void OpenSelectLanguage() {
		if(currentPopup != null) {
            currentPopup.SetActive(false);
            tempPopup.Add(currentPopup);
		}
		
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/setting_language") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// This opener, OpenBonus, OpenFreeCoin and OpenTerms replace currentPopup directly without
	/// stacking, so a previous front popup stays in the scene untracked.
	/// </summary>
	public void OpenControlSelect() {
		PageActive(false);
		
		GameObject popup = Resources.Load("Prefabs/Popup/control") as GameObject;
		popup.transform.localScale = transform.localScale;
		
		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}

	public void OpenBonus() {
		PageActive(false);

        GameObject popup = Resources.Load("Prefabs/Popup/bonus") as GameObject;

		popup.transform.localScale = transform.localScale;

		currentPopup = Instantiate(popup) as GameObject;
		currentPopup.transform.parent = transform;
		currentPopup.transform.localScale = Vector3.one;
		currentPopup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
	}

    public void OpenFreeCoin()
    {
        PageActive(false);

        GameObject popup = Resources.Load("Prefabs/Popup/cross_promotion") as GameObject;

        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;
    }

    public void OpenTerms()
    {
        PageActive(false);

        GameObject popup = Resources.Load("Prefabs/Popup/terms") as GameObject;

        popup.transform.localScale = transform.localScale;

        currentPopup = Instantiate(popup) as GameObject;
        currentPopup.transform.parent = transform;
        currentPopup.transform.localScale = Vector3.one;
        currentPopup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;
    }
}
