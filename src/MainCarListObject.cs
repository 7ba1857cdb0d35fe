/*
 * Drives a swipeable car carousel: builds a list of cars (skipping unowned cars whose sales is
 * "N"), feeds it to a recycling list panel and draws one page dot per car. The onCenter callback
 * updates the selection, dots, arrow buttons, buy button, bouncing sale mark and remaining-time
 * label. It also shifts recycled items one way or the other by comparing the new index with
 * prevIndex. onFinished jumps the panel back to the first car after an overscroll past x 60. On
 * enable the list is built once, and after 0.1 s the carousel steps forward to GameManager's
 * current car through repeated OnBtnRight calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class MainCarListObject : MonoBehaviour {
  public UIGrid grid;
  public UICenterOnChild carGrid;
  public UIDraggablePanel2 listPanel;
  /// <summary>
  /// Holds a carId, not a list index; GetIndex converts it.
  /// </summary>
  public int currentCarSelectNum = 0;
  private MoveDirection dir = MoveDirection.NONE;
  /// <summary>
  /// Index of the car centred before the latest move; button handlers set it before centring so
  /// onCenter can tell the direction.
  /// </summary>
  private int prevIndex;
  private enum MoveDirection {
    NONE, RIGHT, LEFT
  }
  public GameObject dotObj;
  public Transform dotParent;
  public Vector3 dotCenterPos;
  public float dotPosGap;
  private List<UISprite> dotSpriteList = new List<UISprite>();
  public GameObject btnRight;
  public GameObject btnLeft;
  /// <summary>
  /// Stays false until the first onFinished. Until then OnEnable rebuilds the list, and onCenter
  /// does not write GameManager.currentCar.
  /// </summary>
  private bool isSetList = false;
  public GameObject btnBuyObject;
  public GameObject saleMarkObj;
  public UILabel remainLabel;
  public float saleMoveGap = 20;
  public float saleMoveTime = 1;
  /// <summary>
  /// Guards against starting a second sale-mark bounce loop while one is running.
  /// </summary>
  private bool isSaleTweening;
  /// <summary>
  /// Position the sale mark snaps back to whenever its tweens are removed.
  /// </summary>
  private Vector3 defaultSalePos = new Vector3(-179, -71, 0);
  private CarData currentData;

  private List<CarData> carList = new List<CarData>();

  /// <summary>
  /// Rebuilds carList with the same filter as SetList and refreshes the item at prevIndex, which
  /// must still be a valid index into the new list.
  /// </summary>
  public void UpdateCar() {    
    carList.Clear();
    foreach (KeyValuePair<int, CarData> item in GameManager.Instance.carList) {
      if (item.Value.sales == "N" && !item.Value.own)
        continue;
      carList.Add(item.Value);
    }

    GameManager.DebugLog("UpdateCar!!!   " + carGrid.centeredObject + "//" + prevIndex + "//" + carList[prevIndex].carId);      
    GetTransform(prevIndex).GetComponent<CarListItem>().SetData(prevIndex, carList[prevIndex]);
    currentData = GetTransform(prevIndex).GetComponent<CarListItem>().GetData();

    btnBuyObject.SetActive(!currentData.own);    
    if (!currentData.own && GameManager.Instance.CheckSaleCar(currentData) != CarSaleType.NONE) {
      saleMarkObj.SetActive(true);      
      MoveSaleMark();     
    } else {
      saleMarkObj.SetActive(false);      
    }
    CheckRemainTime();
  }

  /// <summary>
  /// Set once onFinished has jumped the panel back to the start, and cleared once the panel is back
  /// below x 60, so each overscroll resets only once.
  /// </summary>
  private bool isReset;

  public void SetList() {
    if (!MainManager.Instance.isActive) return;

    carList.Clear();
    foreach (KeyValuePair<int, CarData> item in GameManager.Instance.carList) {
      if (item.Value.sales == "N" && !item.Value.own)
        continue;
      carList.Add(item.Value);
    }

    // The fill callback ignores indices outside carList.
    listPanel.Init(carList.Count, delegate(UIListItem item, int index) {
      if(index >= 0 && index < carList.Count) {
        item.Target.GetComponent<CarListItem>().SetData(index, carList[index]);
      }        
    });

    carGrid.onCenter = delegate(GameObject centeredObject) {
      JumpCenterCar();

      if (centeredObject == null || centeredObject.GetComponent<CarListItem>() == null) return;
      currentData = centeredObject.GetComponent<CarListItem>().GetData();
      currentCarSelectNum = currentData.carId;
      int currentIndex = GetIndex(currentCarSelectNum);
      GameManager.DebugLog("carlist onCenter   currentCarSelectNum = " + currentCarSelectNum + "//currentIndex = " + currentIndex + "//prevIndex = " + prevIndex);
      GameManager.DebugLog(listPanel.transform.localPosition);
     
      // Moving to a higher index uses the panel's head-to-tail path with currentIndex - 1. A lower
      // index uses tail-to-head with currentIndex + 1. The same index leaves the panel unchanged.
      if (currentIndex > prevIndex) {
        listPanel.HeadToTail();
        listPanel.SetIndexHeadtoTail(currentIndex - 1);
        listPanel.UpdatePosition();
      } else if (currentIndex < prevIndex) {
        listPanel.TailToHead();
        listPanel.SetIndexTailtoHead(currentIndex + 1);
        listPanel.UpdatePosition();
      }

      MainManager.Instance.SelectCar(currentCarSelectNum);
      SetDot(currentIndex);

      btnLeft.SetActive(currentIndex > 0);
      btnRight.SetActive(currentIndex < carList.Count - 1);
      prevIndex = currentIndex;

      if (isSetList) {
        GameManager.Instance.currentCar = currentData;        
      }

      // Clearing isReset here allows the next overscroll to reset again.
      if (listPanel.transform.localPosition.x < 60) {
        isReset = false;
      }

      btnBuyObject.SetActive(!currentData.own);      
      if (!currentData.own && GameManager.Instance.CheckSaleCar(currentData) != CarSaleType.NONE) {
        saleMarkObj.SetActive(true);        
        MoveSaleMark();        
      } else {
        saleMarkObj.SetActive(false);        
      }
      CheckRemainTime();
    };

    carGrid.onFinished = delegate {
      isSetList = true;
      // On overscroll, items are shifted tail to head with indices prevIndex-1 down to 0, and then
      // item 0 is centred. With prevIndex 3 the calls use 2, 1, 0.
      if (listPanel.transform.localPosition.x > 60) {
        if (!isReset) {
          isReset = true;
          for (int i = 1; i <= prevIndex; i++) {
            listPanel.TailToHead();
            listPanel.SetIndexTailtoHead(prevIndex-i);
            listPanel.UpdatePosition();
          }
          carGrid.CenterOn(GetTransform(0));
        }
      } else {
        isReset = false;
      }      
      JumpCenterCar();
      prevIndex = GetIndex(currentCarSelectNum);
    };

    // Old dots are destroyed before rebuilding, so calling SetList again does not stack duplicate
    // dots.
    if (dotSpriteList.Count > 0) {
      for (int i = 0; i < dotSpriteList.Count; i++) {
        Destroy(dotSpriteList[i].gameObject);
      }
      dotSpriteList.Clear();
    }    

    // Dots are spread around dotCenterPos. With 5 cars centerNum is 2 and the offsets run -2..2
    // gaps; with 4 cars they run -2..1, so even counts sit half a gap left.
    int centerNum = Mathf.FloorToInt(carList.Count / 2f);
    for (int i = 0; i < carList.Count; i++) {
      GameObject obj = Instantiate(dotObj) as GameObject;
      obj.transform.parent = dotParent;
      obj.transform.localScale = Vector3.one;
      obj.transform.localPosition = new Vector3(dotCenterPos.x + (i - centerNum) * dotPosGap, dotCenterPos.y, dotCenterPos.z);
      dotSpriteList.Add(obj.GetComponent<UISprite>());
    }
  }

  private void UpdateListItem() {

  }

  private void JumpCenterCar() {
  }

  void OnEnable() {
    if (!isSetList) {
      SetList();
    }

    // Runs on every enable, including when the list was already built.
    Invoke("CenterCurrnetCar", 0.1f);
  }

  public void CenterCurrnetCar() {
		
		GameManager.DebugLog("CenterCurrentCar!!");
		if (!gameObject.activeSelf || listPanel.transform == null) return;

    if (GameManager.Instance.currentCar != null) {
			
			int targetIndex = GetIndex(GameManager.Instance.currentCar.carId);

			GameManager.DebugLog("carlist SetList targetIndex = " + targetIndex + "//" + GameManager.Instance.currentCar.carId + "||" + prevIndex);

			// Only scrolls forward. OnBtnRight is pressed 0.02 s apart, once for each step from the
			// centred index to targetIndex.
			if (GetIndex(currentCarSelectNum) < targetIndex) {
				GameManager.DebugLog(targetIndex + "//" + GetTransform(targetIndex - 1));

				// With the centred index 1 and target 4, MoveList(1, 3) presses right three times,
				// which is exactly target minus current.
				StartCoroutine(MoveList(GetIndex(currentCarSelectNum), targetIndex - 1));
			}
		}
  }

  /// <summary>
  /// Recurses until current reaches move, so it calls OnBtnRight move-current+1 times in total.
  /// </summary>
  private IEnumerator MoveList(int current, int move) {
    yield return new WaitForSeconds(0.02f);
    OnBtnRight();
    if (current < move) {
      StartCoroutine(MoveList(current + 1, move));
    }
  }

  private void Recenter() {
    carGrid.Recenter();
  }

  private void SetDot(int index) {
    for (int i = 0; i < dotSpriteList.Count; i++) {
      dotSpriteList[i].spriteName = i == index ? "pagedots_select" : "pagedots";      
    }
  }

  /// <summary>
  /// Returns 0 for an unknown carId, so an unknown car is treated as the first one.
  /// </summary>
  private int GetIndex(int carId) {
    for (int i = 0; i < carList.Count; i++) {
      if (carList[i].carId == carId) {
        return i;
      }
    }
    return 0;
  }

  /// <summary>
  /// Searches the grid's children for the recycled item that currently carries this index; returns
  /// null when no child has it.
  /// </summary>
  private Transform GetTransform(int index) {
    for (int i = 0; i < grid.transform.childCount; i++) {
      if (grid.GetChild(i) != null && grid.GetChild(i).GetComponent<CarListItem>() != null && grid.GetChild(i).GetComponent<CarListItem>().GetIndex() == index) {
        return grid.GetChild(i);
      }
    }
    return null;
  }
  
  public void OnBtnLeft() {
    int index = GetIndex(currentCarSelectNum);
    if (index == 0) return;

    Transform target = GetTransform(index - 1);
    if (target != null) {
      prevIndex = index;
      carGrid.CenterOn(target);
    }
  }

  /// <summary>
  /// The last index is the upper bound; the target item must exist among the grid's children, or
  /// nothing moves.
  /// </summary>
  public void OnBtnRight() {
    int index = GetIndex(currentCarSelectNum);
    if (index >= carList.Count - 1) return;

    Transform target = GetTransform(index + 1);
    GameManager.DebugLog(target);
    if (target != null) {
      prevIndex = index;
      carGrid.CenterOn(target);
    }
  }

  /// <summary>
  /// One cycle moves the mark right by saleMoveGap over half of saleMoveTime, then back. For
  /// example, +20 in 0.5 s then -20 in 0.5 s. The cycle repeats while the mark is active.
  /// </summary>
  private void MoveSaleMark() {
    if (isSaleTweening) return;

    RemoveSaleTween();
    isSaleTweening = true;

    HOTween.To(saleMarkObj.transform, saleMoveTime / 2f, new TweenParms().Prop("localPosition", new PlugVector3X(saleMoveGap, true)).Ease(EaseType.Linear).OnComplete(delegate () {      
      HOTween.To(saleMarkObj.transform, saleMoveTime / 2f, new TweenParms().Prop("localPosition", new PlugVector3X(-saleMoveGap, true)).Ease(EaseType.Linear).OnComplete(delegate () {        
        isSaleTweening = false;
        if (saleMarkObj.activeSelf) {
          MoveSaleMark();
        } else {
          RemoveSaleTween();
        }        
      }));                              
    }));
  }

  /// <summary>
  /// Ends every tween on the mark's transform, then snaps it back to defaultSalePos so the bounce
  /// always restarts from the same point.
  /// </summary>
  private void RemoveSaleTween() {
    List<Tweener> tp = HOTween.GetTweenersByTarget(saleMarkObj.transform, true);
    if (tp != null) {
      for (int i = 0; i < tp.Count; i++) {
          tp[i].Complete();
          tp[i].Kill();
      }
    }
    saleMarkObj.transform.localPosition = defaultSalePos;
  }

  /// <summary>
  /// Three cases. A car in hasCar shows the infinite text at size 50. An owned car with no upgrade
  /// costs shows remaining hours at size 18 and re-checks every second, with CancelInvoke keeping
  /// only one pending check. Any other car hides the label, which also ends the one-second loop.
  /// </summary>
  private void CheckRemainTime() {

    if (GameManager.Instance.playerData.hasCar.Contains(currentData.carId)) {
      remainLabel.gameObject.SetActive(true);
      remainLabel.text = GameManager.Instance.GetTextKey("infinite_char");
      remainLabel.fontSize = 50;
    } else if (!GameManager.Instance.playerData.hasCar.Contains(currentData.carId) && currentData.own &&
     (currentData.upgradeCost == null || currentData.upgradeCost.Count == 0)) {
      remainLabel.gameObject.SetActive(true);
      remainLabel.text = GameManager.Instance.GetHourString((int)GameManager.Instance.GetCarRemainTime(currentData));
      remainLabel.fontSize = 18;
      CancelInvoke("CheckRemainTime");
      Invoke("CheckRemainTime", 1);
      return;
    } else {
      remainLabel.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Buys whichever car was last centred or refreshed.
  /// </summary>
  public void OnBuyClick() {
    MainManager.Instance.BuyCar(currentData);
  }
}
