/*
 * Shows the collision tutorial page picked by SetIndex and animates it by flipping between sprite
 * frames ending in 1 and 2. Awake records whether tilting control is in use and, in the Korean
 * locale, switches descendant sprites to atlasKR. SetIndex sets the first frame and the frame
 * prefix, then calls SetAni. Update calls SetAni whenever the real time since the last flip
 * exceeds delay, so frame 2 holds for 1 s and frame 1 for 0.5 s. Sets 0 and 4 stay static.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopupTutorialCollision : Popup {

    #region [Objects]

    public UISprite contents;
    int currentSet = 0;

    private bool isTilting;

    #endregion


    #region [Life Cycle]

    public UIAtlas atlasKR;

    public override void Awake()
    {
        base.Awake();
        isTilting = GameManager.Instance.controlType == ControlType.TILTING;
        if (GameManager.Instance.locale == Locale.KR)
        {
            SetAtlasKR(transform);
        }
    }

    private void SetAtlasKR(Transform tr)
    {
        for (int i = 0; i < tr.childCount; i++)
        {
            if (tr.GetChild(i).GetComponent<UISprite>() != null)
            {
                tr.GetChild(i).GetComponent<UISprite>().atlas = atlasKR;
            }
            if (tr.GetChild(i).childCount > 0)
            {
                SetAtlasKR(tr.GetChild(i));
            }
        }
    }

    public override void Start()
    {
    }

    private float lastTime;
    private float delay;
    private string currentPrefix = string.Empty;

    private void SetAni()
    {
        GameManager.DebugLog("SetAni!!   " + currentPrefix);
        // Set 0, the initial value, and set 4, whose sprite name has no numbered suffix, return
        // before any frame number is parsed.
        if (currentSet == 0 || currentSet == 4) return;
        // Real time is used, so the flipping continues at the same pace regardless of
        // Time.timeScale.
        lastTime = Time.realtimeSinceStartup;
        // Strips the prefix and parses what is left: "image_crash_zombie_1" leaves "1", so the
        // next frame is 2. Because SetIndex calls this right after setting frame 1, each page
        // switches to frame 2 at once and holds it for 1 s.
        if (int.Parse(contents.spriteName.Remove(0, currentPrefix.Length)) == 1)
        {
            contents.spriteName = currentPrefix + "2";
            contents.MakePixelPerfect();
            delay = 1;
        }
        else
        {
            contents.spriteName = currentPrefix + "1";
            contents.MakePixelPerfect();
            delay = 0.5f;
        }
    }

    public override void Update()
    {
	   base.Update();
        GameManager.DebugLog("Update  " + Time.realtimeSinceStartup + "//" + lastTime);
        // Before SetIndex runs, lastTime and delay are both 0, so this calls SetAni every frame,
        // which returns immediately for set 0.
        if (Time.realtimeSinceStartup - lastTime > delay)
        {
            SetAni();
        }
    }
    #endregion

    public void SetIndex(int idx)
    {
        GameManager.DebugLog("SetIndex   " + idx);
        currentSet = idx;
        switch (idx)
        {
            case 1://obstacle
                contents.spriteName = "image_crash_obstacle_1";
                contents.MakePixelPerfect();
                currentPrefix = "image_crash_obstacle_";
                SetAni();
                break;
            case 2://zombie
                contents.spriteName = "image_crash_zombie_1";
                contents.MakePixelPerfect();
                currentPrefix = "image_crash_zombie_";
                SetAni();
                break;
            case 3://wiper
                contents.spriteName = isTilting ? "image_wiper_tilting_1" : "image_wiper_pad_1";
                currentPrefix = isTilting ? "image_wiper_tilting_" : "image_wiper_pad_";
                contents.MakePixelPerfect();
                SetAni();
                break;
            case 4://item
                contents.spriteName = "image_item";
                contents.MakePixelPerfect();
                break;
            case 5://boost
                contents.spriteName = isTilting ? "image_booster_tilting_1" : "image_booster_pad_1";
                currentPrefix = isTilting ? "image_booster_tilting_" : "image_booster_pad_";
                contents.MakePixelPerfect();
                SetAni();
                break;
            case 6://wayPoint
                contents.spriteName = "image_waypoint_1";
                contents.MakePixelPerfect();
                currentPrefix = "image_waypoint_";
                SetAni();
                break;
        }
    }
}
