/*
 * Turns BookNavigation pages from one pointer press. A horizontal move longer than 5% of the
 * screen height counts as a swipe; a shorter one is a tap on the left or right half of the
 * viewport.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SwipePress : MonoBehaviour, IPointerDownHandler,
                         IPointerUpHandler, IClickable {
  private Vector3 downMousePosition;
  const float distanceToBeSwipe = 1;

  public void OnPointerDown(PointerEventData eventData) {
    downMousePosition = eventData.position;
  }

  public void OnPointerUp(PointerEventData eventData) {
    var deltaX = downMousePosition.x - eventData.position.x;

    var bookNavigation = GetComponent<BookNavigation>();

    var thresholdPx = Screen.height * 0.05f;
    // deltaX is down minus up, so a rightward drag is negative and turns left; a 1080 px screen
    // gives a 54 px threshold.
    if (Mathf.Abs(deltaX) > thresholdPx) {
      // Swipe
      if (deltaX < 0) {
        bookNavigation.TurnPageLeft();
      } else {
        bookNavigation.TurnPageRight();
      }
    } else {
      // Press one side
      var mouseViewportPos = Camera.main.ScreenToViewportPoint(eventData.position);
      if (mouseViewportPos.x > 0.5f) {
        bookNavigation.TurnPageRight();
      } else {
        bookNavigation.TurnPageLeft();
      }
    }
  }

  bool IClickable.enabled { get { return enabled; } }
}
