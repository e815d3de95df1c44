/*
 * Treats each child as a page and shows one page at a time. Enabling the object resets to the
 * first page, and disabling it hides every page. The two turn methods step one page and stop at
 * either end. The page sound plays only when the index actually changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookNavigation : MonoBehaviour {
  private List<GameObject> pages;
  private int pageIndex = 0;
  public SoundDefinition pageSound;

  private void Awake() {
    pages = new List<GameObject>();

    // Pages are collected once, in child order, so children added after Awake are not navigable.
    for (var i = 0; i < transform.childCount; i++) {
      pages.Add(gameObject.transform.GetChild(i).gameObject);
    }
  }

  public void OnEnable() {
    DisableAllPages();
    pageIndex = 0;
    pages[pageIndex].SetActive(true);
  }

  public void OnDisable() {
    DisableAllPages();
  }

  private void DisableAllPages() {
    foreach (var page in pages) {
      page.SetActive(false);
    }
  }

  public void TurnPageLeft() {
    var newPageIndex = Mathf.Max(0, pageIndex - 1);
    if (newPageIndex == pageIndex) {
      return;
    }

    pageIndex = newPageIndex;
    DisableAllPages();
    pages[newPageIndex].SetActive(true);
    AudioSystem.Play(pageSound, gameObject);
  }

  public void TurnPageRight() {
    var newPageIndex = Mathf.Min(pages.Count - 1, pageIndex + 1);
    if (newPageIndex == pageIndex) {
      return;
    }

    pageIndex = newPageIndex;
    DisableAllPages();
    pages[newPageIndex].SetActive(true);
    AudioSystem.Play(pageSound, gameObject);
  }
}
