using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A world-space button: a pointer click on it invokes onClickButton.
/// </summary>
public class SpriteButton : MonoBehaviour, ICustomPointerClickEvent {
  public UnityEvent onClickButton = new UnityEvent();

  public void OnPointerClicked(InputHandle handle) {
    onClickButton.Invoke();
  }
}
