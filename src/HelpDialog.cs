/*
 * Shows a paged help panel in which one child of pagesParent is active at a time, with a page
 * counter and a voice clip for each page. Show resets to the first page and activates the dialog.
 * NextPage and PreviousPage move within 0 to pages-1, and Close hides both the dialog and its
 * current page.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpDialog : MonoBehaviour {

   public GameObject pagesParent;
   public Text currentPageText;
   public int pages;

   int currentPage;

   void Awake() {
      
   }

   public void Show() {
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);

      Reset();

      this.gameObject.SetActive(true);
   }

   public void NextPage() {
      if (currentPage < pages - 1) {
         SoundBase.PlaySound(SoundBase.Instance.buttonClick);
         ShowPage(currentPage + 1);
      }
   }

   public void PreviousPage() {
      if (currentPage > 0) {
         SoundBase.PlaySound(SoundBase.Instance.buttonClick);
         ShowPage(currentPage - 1);         
      }
   }

   public void Close() {
      SoundBase.Instance.GetComponent<AudioSource>().Stop();
      SoundBase.PlaySound(SoundBase.Instance.buttonClick);

      gameObject.SetActive(false);

      pagesParent.transform.GetChild(currentPage).gameObject.SetActive(false);
   }

   void Reset() {
      // -1 means no page is active yet, so ShowPage skips deactivating a previous page on this
      // first call.
      currentPage = -1;
      ShowPage(0);
   }

   void ShowPage(int page) {
      if (currentPage >= 0) {
         SoundBase.Instance.GetComponent<AudioSource>().Stop();
         pagesParent.transform.GetChild(currentPage).gameObject.SetActive(false);
      }

      pagesParent.transform.GetChild(page).gameObject.SetActive(true);

      // The counter is one-based: page 0 of 3 pages shows "1 / 3".
      currentPageText.text = (page + 1) + " / " + pages;
      currentPage = page;
      
      // Clips are indexed by page, so helpClips needs at least as many entries as pages.
      SoundBase.PlaySound(SoundBase.Instance.helpClips[page]);
   }
}
