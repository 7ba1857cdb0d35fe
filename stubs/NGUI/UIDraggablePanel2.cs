// Stand-in for the NGUI list add-on (UIDraggablePanel2 / UIListItem / cUIScrollListBase) on top of NGUI 3.x.
// Template rule: the item template is the GameObject in the public field `Template`; `Grid` is the UIGrid the items go
// under. Prefab JSON sets both as paths from the prefab root, e.g. "Grid": "Grid", "Template": "Grid/Template" (the
// template may sit anywhere). Awake and Init deactivate the template, so the grid never lays it out nor returns it
// from GetChild. Clones are named after their index.
// Init(count, cb) removes the old items, then per index clones the template under Grid, activates it, wraps it in a
// UIListItem (Target = clone, Index = index), links it after the previous item (ListItemBase.Prev/Next), calls
// cb(item, index), and finally calls Grid.Reposition().
// One item per index; HeadToTail/TailToHead move an end item to the other end, SetIndex* renumber the chain from
// that end (items whose index falls outside 0..count-1 are deactivated and get no callback), UpdatePosition puts
// every item at its index's grid slot. ResetPosition puts the panel back where it was on Awake.
using UnityEngine;

public class UIListItem : ListItemBase {
	public GameObject Target;
	public int Index;
}

public class cUIScrollListBase : MonoBehaviour {
}

public class UIDraggablePanel2 : UIScrollView {
	public delegate void ChangeIndexDelegate(UIListItem item, int index);

	public GameObject Template;
	public UIGrid Grid;

	ChangeIndexDelegate mCallback;
	int mCount;
	UIListItem mHead;
	UIListItem mTail;
	Vector3 mStartPos;
	Vector2 mStartClip;

	void Awake() {
		mStartPos = transform.localPosition;
		mStartClip = panel.clipOffset;
		if (Template != null) Template.SetActive(false);
	}

	public void Init(int count, ChangeIndexDelegate callback) {
		RemoveAll();
		Template.SetActive(false);
		mCallback = callback;
		mCount = count;
		for (int i = 0; i < count; i++) {
			GameObject go = Instantiate(Template) as GameObject;
			go.name = i.ToString();
			go.transform.parent = Grid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.SetActive(true);
			UIListItem item = new UIListItem { Target = go, Index = i };
			if (mTail == null) {
				mHead = item;
			} else {
				mTail.Next = item;
				item.Prev = mTail;
			}
			mTail = item;
			callback(item, i);
		}
		Grid.Reposition();
	}

	public void RemoveAll() {
		for (UIListItem n = mHead; n != null; n = (UIListItem)n.Next) {
			n.Target.SetActive(false);
			Destroy(n.Target);
		}
		mHead = mTail = null;
		mCount = 0;
	}

	public void ResetPosition() {
		transform.localPosition = mStartPos;
		panel.clipOffset = mStartClip;
	}

	public void HeadToTail() {
		if (mHead == mTail) return;
		UIListItem n = mHead;
		mHead = (UIListItem)n.Next;
		mHead.Prev = null;
		n.Next = null;
		n.Prev = mTail;
		mTail.Next = n;
		mTail = n;
	}

	public void TailToHead() {
		if (mHead == mTail) return;
		UIListItem n = mTail;
		mTail = (UIListItem)n.Prev;
		mTail.Next = null;
		n.Prev = null;
		n.Next = mHead;
		mHead.Prev = n;
		mHead = n;
	}

	public void SetIndexHeadtoTail(int index) {
		for (UIListItem n = mHead; n != null; n = (UIListItem)n.Next) Bind(n, index++);
	}

	public void SetIndexTailtoHead(int index) {
		for (UIListItem n = mTail; n != null; n = (UIListItem)n.Prev) Bind(n, index--);
	}

	void Bind(UIListItem n, int index) {
		n.Index = index;
		bool inRange = index >= 0 && index < mCount;
		n.Target.SetActive(inRange);
		if (!inRange) return;
		n.Target.name = index.ToString();
		mCallback(n, index);
	}

	public void UpdatePosition() {
		for (UIListItem n = mHead; n != null; n = (UIListItem)n.Next) {
			Transform t = n.Target.transform;
			t.localPosition = Grid.Slot(n.Index, t.localPosition.z);
		}
	}

	public void UpdateCurrentPosition() {
		if (mHead != null && mHead.Index != 0) SetIndexHeadtoTail(0);
		UpdatePosition();
	}
}
