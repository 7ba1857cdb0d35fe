/*
 * Init positions and scales a label clone on a 1280×720 layout centred on the origin, then runs
 * two equal-length tweens that fade its colour and lift it; completing the lift destroys the
 * object.
 */
using UnityEngine;
using Holoville.HOTween;

// A hit or combo number that floats up from the zombie's screen point, fades and destroys itself.
public class ComboObject : MonoBehaviour {
	private float floatHeight = 100f;
	private float comboScale = 1.5f;

	public void Init(string text, Vector3 viewportPos, bool isCombo) {
		// Clamping keeps the number within 15–85% of the screen width.
		if (viewportPos.x < 0.15f) {
			viewportPos.x = 0.15f;
		}
		if (viewportPos.x > 0.85f) {
			viewportPos.x = 0.85f;
		}
		UILabel label = transform.FindChild("label").GetComponent<UILabel>();
		label.text = text;

		// Example: viewport (0.85, 0.6) maps to (448, 72), and the number rises to y 172 as it
		// fades.
		Vector3 pos = new Vector3((viewportPos.x - 0.5f) * 1280f, (viewportPos.y - 0.5f) * 720f, 0f);
		transform.localPosition = pos;
		transform.localScale = isCombo ? new Vector3(comboScale, comboScale, 1f) : Vector3.one;
		gameObject.SetActive(true);

		float time = DriveManager.Instance.comboNumDurtaion;
		Color color = label.color;
		HOTween.To(label, time, new TweenParms().Prop("color", new Color(color.r, color.g, color.b, 0f)).Ease(EaseType.EaseInCirc));
		HOTween.To(transform, time, new TweenParms().Prop("localPosition", new Vector3(pos.x, pos.y + floatHeight, 0f)).OnComplete(shown));
	}

	private void shown() {
		Destroy(gameObject);
	}
}
