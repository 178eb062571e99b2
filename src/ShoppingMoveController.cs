/*
 * Moves between shop points held in zoomPoints through a PathMover. Init registers this object as
 * a path listener, counts shops from shopsRoot's children and places the mover at the first point;
 * End removes the registration. When either path end is reached, the neighbour indices are
 * refreshed and the static SetShopEvent reports the current shop. GoToShop travels from the
 * mover's current position straight to a chosen shop.
 */
using System;
using UnityEngine;

public class ShoppingMoveController : MonoBehaviour, IPathListener {
  public string slideSoundName = "GUI_Slide_Tiendas";
	void Awake () {
		useGUILayout=false;
	}

  public void Init () {
    PathMover.AddListener(this);
    shopsNumber = shopsRoot.childCount;
    maxShopsIndex = shopsNumber - 1;
    initShopIndex = 0;
    endShopIndex = 1;
    leftShop = 0;
    previousShop = 0;
    currentShop = 0;
    rightShop = 1;
    direction = 0f;
    currentPoints = zoomPoints;
    pathMover.SetInitPos(currentPoints.GetPosition(0));
  }

  public void End () {
    PathMover.RemoveListener(this);
  }


  public void InitPath() { }


  public void EndLeftPathReached () {
    UpdateShopIndexes();
    ShoppingMoveController.SetShopEvent(currentShop);
  }

  public void EndRightPathReached () {
    UpdateShopIndexes();
    ShoppingMoveController.SetShopEvent(currentShop);
  }


  /// <summary>
  /// Only endShopIndex feeds the move, which starts from the mover's current position rather than
  /// from a shop point.
  /// </summary>
  public void GoToShop (int shopIndex) {
    currentShop = shopIndex;
    initShopIndex = currentShop;
    endShopIndex = shopIndex;
    InitWayCurrentPosToShop();
    previousShop = currentShop;
  }


  void SetDirection (float impulse) {
    // A positive impulse selects left and a negative one selects right. Zero matches neither and
    // leaves the last direction and indices unchanged.
    if (LeftCond(impulse)) {
      Left();
    } else
    if (RightCond(impulse)) {
      Right();
    }
  }


  void Left () {
    // Sets up the segment from the left neighbour to previousShop with direction -1; for example,
    // previousShop 2 with leftShop 1 uses points 1 and 2.
    initShopIndex = leftShop;
    endShopIndex = previousShop;
    direction = -1;
  }


  void Right () {
    initShopIndex = previousShop;
    endShopIndex = rightShop;
    direction = 1;
  }


  void NoMove () {
    direction = 0;
  }


  void InitWayShopToShop () {
    pathMover.SetPathPoints(currentPoints.GetPosition(initShopIndex), currentPoints.GetPosition(endShopIndex));
    pathMover.SetDirection(direction);
    pathMover.StartPath();
  }


  void InitWayCurrentPosToShop () {
    pathMover.SetDestination(currentPoints.GetPosition(endShopIndex));
    pathMover.SetDirection(1);
    pathMover.StartPath();
  }


  void UpdateShopIndexes () {
    // Neighbours change only inside 0..maxShopsIndex, and at an edge the old value stays. For
    // example, with four shops and currentShop 3, leftShop becomes 2 while rightShop keeps its
    // previous value.
    if (0 < currentShop) {
      leftShop = currentShop - 1;
    }
    if (currentShop < maxShopsIndex) {
      rightShop = currentShop + 1;
    }
  }


  bool LeftCond (float impulse) {
    return (0 < impulse);
  }


  bool RightCond (float impulse) {
    return (impulse < 0);
  }

  public Transform shopsRoot;
  public PathMover pathMover;
  public PathPoints zoomPoints;
  /// <summary>
  /// Starts with an empty handler so it can be raised with no subscribers and no null check.
  /// </summary>
  public static event Action<int> SetShopEvent = (a) => {};
  private int previousShop;
  private int currentShop;
  private int initShopIndex;
  private int endShopIndex;
  private int shopsNumber;
  private int maxShopsIndex;
  private int leftShop;
  private int rightShop;
  private float direction;
  private PathPoints currentPoints;
}
