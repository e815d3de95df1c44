/*
 * The click listener is bound only while enabled. A click plays the open sound, animates the
 * button and shows the container after 0.5 s. Close hides the container, plays the close sound and
 * sets wasOpened, so the flag means it was opened and then closed.
 */
using System.Collections;

using UnityEngine;

public class OpenRecipeBook : MonoBehaviour {
  public SoundDefinition openSound;
  public SoundDefinition closeSound;
  public GameObject button;
  public GameObject container;
  internal bool wasOpened { get; private set; }

  private void OnEnable() {
    button.GetComponent<SpriteButton>().onClickButton.AddListener(OnClick);
  }

  private void OnDisable() {
    button.GetComponent<SpriteButton>().onClickButton.RemoveListener(OnClick);
  }

  private void OnClick() {
    StartCoroutine(ShowSpritesCorou());
  }

  public IEnumerator ShowSpritesCorou() {
    AudioSystem.Play(openSound, gameObject);
    var buttonAnimation = button.GetComponent<Animator>();
    buttonAnimation.SetBool("withTodo", true);
    buttonAnimation.SetTrigger("touch");
    yield return new WaitForSeconds(0.5f);
    container.SetActive(true);
    buttonAnimation.SetTrigger("touch");
  }

  public void Close() {
    container.SetActive(false);
    AudioSystem.Play(closeSound, gameObject);
    wasOpened = true;
  }
}
