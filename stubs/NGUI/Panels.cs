// Stand-in for NGUI's panels and layout (NGUI 3.x UI kit): UIPanel, UIScrollView, UIGrid, UICenterOnChild, SpringPanel.
// Scrolling moves the scroll view's transform and shifts UIPanel.clipOffset the other way, so the view stays put
// and its centre (in panel space) is baseClipRegion.xy + clipOffset. Positions ignore rotation.
// UIGrid lays its active children out in child order; GetChild(i) is the i-th active child or null.
// UICenterOnChild.CenterOn moves the scroll view at once, then raises onCenter and onFinished; Start recenters.
// SpringPanel moves its transform towards target on unscaled time, then disables itself and calls onFinished.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;

	public Vector2 GetViewSize() {
		if (baseClipRegion.z > 0 && baseClipRegion.w > 0) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	internal Vector3 viewCentre {
		get { return new Vector3(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, 0); }
	}

	internal void Move(Vector3 delta) {
		transform.localPosition += delta;
		clipOffset = new Vector2(clipOffset.x - delta.x, clipOffset.y - delta.y);
	}

	internal static Vector3 PosIn(Transform t, Transform root) {
		Vector3 p = t.localPosition;
		for (Transform a = t.parent; a != null && a != root; a = a.parent) p = a.localPosition + Vector3.Scale(a.localScale, p);
		return p;
	}
}

public class UIScrollView : MonoBehaviour {
	UIPanel mPanel;

	public UIPanel panel {
		get {
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}
}

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	void Start() {
		Reposition();
	}

	public Transform GetChild(int index) {
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf && index-- == 0) return t;
		}
		return null;
	}

	public void Reposition() {
		int n = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) t.localPosition = Slot(n++, t.localPosition.z);
		}
	}

	internal Vector3 Slot(int i, float z) {
		int along = maxPerLine > 0 ? i % maxPerLine : i;
		int across = maxPerLine > 0 ? i / maxPerLine : 0;
		if (arrangement == Arrangement.Horizontal) return new Vector3(cellWidth * along, 0f - cellHeight * across, z);
		return new Vector3(cellWidth * across, 0f - cellHeight * along, z);
	}
}

public class UICenterOnChild : MonoBehaviour {
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;
	public GameObject centeredObject { get; private set; }

	void Start() {
		Recenter();
	}

	UIScrollView FindScrollView() {
		for (Transform t = transform.parent; t != null; t = t.parent) {
			UIScrollView sv = t.GetComponent<UIScrollView>();
			if (sv != null) return sv;
		}
		return null;
	}

	public void Recenter() {
		UIScrollView sv = FindScrollView();
		Transform best = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float d = sv != null ? (UIPanel.PosIn(t, sv.transform) - sv.panel.viewCentre).magnitude : t.localPosition.magnitude;
			if (d < min) {
				min = d;
				best = t;
			}
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target) {
		UIScrollView sv = FindScrollView();
		if (sv != null) {
			Vector3 off = UIPanel.PosIn(target, sv.transform) - sv.panel.viewCentre;
			sv.panel.Move(new Vector3(-off.x, -off.y, 0));
		}
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
		if (onFinished != null) onFinished();
	}
}

public class SpringPanel : MonoBehaviour {
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update() {
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.unscaledDeltaTime));
		if ((after - target).magnitude < 0.01f) {
			after = target;
			enabled = false;
		}
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.Move(after - before);
		else transform.localPosition = after;
		if (!enabled && onFinished != null) onFinished();
	}
}
