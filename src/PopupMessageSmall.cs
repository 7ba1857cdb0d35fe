/*
 * Shows a small self-sizing message that destroys itself 2 seconds after Start. Hide can instead
 * fade the label and sprite over 0.5 s and then destroy the object.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupMessageSmall : MonoBehaviour
{
	public UILabel label;
	public UISprite sprite;

	void Start()
	{
		Invoke("SelfDestroy", 2f);
	}

	private void Hide()
	{
		Color col = new Color(1f, 1f, 1f, 0f);
		HOTween.To(label, 0.5f, new TweenParms().Prop("color", col));
		HOTween.To(sprite, 0.5f, new TweenParms().Prop("color", col)
		          .OnComplete(SelfDestroy));

	}

	private void SelfDestroy()
	{
        Destroy(gameObject);

	}

	public void SetMessage(string str)
	{
		label.text = str;
		int width = (int)label.printedSize.x;
		// The sprite grows only by the overflow; text printing 250 px wide adds 34 px to its
		// width, and height works the same way past 28.
		if (width > 216)
		{
			sprite.width += width - 216;
		}
		int height = (int)label.printedSize.y;
		if (height > 28)
		{
			sprite.height += height - 28;
		}
	}
}
