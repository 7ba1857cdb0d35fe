/*
 * Places a tutorial callout with text near a given point and keeps it bobbing. SetArrow sets the
 * label and puts the callout posGap above the point, or below and flipped vertically when
 * isInverse. It sizes the background and shadow around the printed text and aligns the arrow to
 * the bottom of the background. It then starts tongtong, which re-calls itself on each completion
 * to tween endlessly between the rest position and jumpHeight above it.
 */
using UnityEngine;
using Holoville.HOTween;

public class PopupTutoArrow : MonoBehaviour {

    #region [Objects]

    public UILabel label;
    public UISprite bg;
    public UISprite bgArrow;
    public UISprite bgShadow;
    public UISprite bgArrowShadow;

    private Vector3 defaultPos;

    public Vector3 thisPos;

    public GameObject bgObj;
    public GameObject shadowObj;

    #endregion


    #region [Const Variables]

    private float jumpHeight = 0.1f;
    private Vector2 labelBgSize = new Vector2(72, 42);

    public float posGap = 0.5f;

    #endregion


    #region [Set]

    public void SetArrow(string desc, Vector3 pos, bool isInverse)
    {
        label.text = desc;
        thisPos = pos;
        defaultPos = new Vector3(pos.x, isInverse ? pos.y - posGap : pos.y + posGap, transform.position.z);
        transform.position = defaultPos;
        bgObj.transform.localScale = isInverse ? new Vector3(1, -1, 1) : Vector3.one;
        shadowObj.transform.localScale = isInverse ? new Vector3(1, -1, 1) : Vector3.one;

        bg.width = Mathf.CeilToInt(label.printedSize.x + labelBgSize.x);
        bg.height = Mathf.CeilToInt(label.printedSize.y + labelBgSize.y);
        bgShadow.width = bg.width;
        bgShadow.height = bg.height;

        // The arrow sits at y -41 for the 74-unit base height and drops by half of any extra
        // height, so a height of 94 puts it at -51.
        bgArrow.transform.localPosition = new Vector3(0, -41f - (bg.height - 74f) / 2f, 0);
        bgArrowShadow.transform.localPosition = bgArrow.transform.localPosition;

        tongtong();
    }

    #endregion

    #region [Ani]

    void tongtong()
    {
        HOTween.To(transform, 0.5f,
            new TweenParms()
            .Prop("position", transform.position == defaultPos ? new Vector3(defaultPos.x, defaultPos.y + jumpHeight, defaultPos.z) : defaultPos)
            .Ease(transform.position == defaultPos ? EaseType.EaseOutCirc : EaseType.EaseInCirc)
            .OnComplete(tongtong));
    }

    #endregion
}
