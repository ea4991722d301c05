/*
 * A paged instruction panel opens at its first page and remembers the screen name that was
 * current. The paging methods move one page within bounds, and closing restores the remembered
 * name, so the back key returns to whichever screen opened it.
 */
using UnityEngine;

namespace WellaVik.BB
{
	public class InstructionScreen : MonoBehaviour
	{
		public static InstructionScreen _obj;

		public GameObject screen;
		public GameObject[] pages;
		int pageIndex;
		string screenBefore = string.Empty;

		void Awake ()
		{
			_obj = this;
		}

		public void ShowInstruction ()
		{
			pageIndex = 0;
			ShowPage ();
			screen.SetActive (true);
			// This is read before the name is replaced, so HideInstruction can give it back.
			screenBefore = Utility._obj.currentScreen;
			Utility._obj.currentScreen = "InstructionScreen";
		}

		/// <summary>
		/// Paging stops at the last page and at the first.
		/// </summary>
		public void NextInstruction ()
		{
			if (pageIndex < pages.Length - 1) {
				pageIndex++;
				ShowPage ();
			}
		}

		public void PreviousInstruction ()
		{
			if (pageIndex > 0) {
				pageIndex--;
				ShowPage ();
			}
		}

		public void HideInstruction ()
		{
			screen.SetActive (false);
			Utility._obj.currentScreen = screenBefore;
		}

		void ShowPage ()
		{
			for (int i = 0; i < pages.Length; i++) {
				pages [i].SetActive (i == pageIndex);
			}
		}
	}
}
