/*
 * Dims the UI object that EventSystem currently has selected to half opacity on press and restores
 * it on release. Both fades use DOTween and take 0.15 seconds. The selected object must carry a
 * CanvasGroup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace WellaVik.BB
{
	public class ButtonEvents : MonoBehaviour
	{
		public static ButtonEvents _obj;

		void Awake ()
		{
			_obj = this;
		}

		void Start ()
		{
		}

		public void OnPointerDown ()
		{
			GameObject buttonObj = EventSystem.current.currentSelectedGameObject.gameObject;
			buttonObj.GetComponent<CanvasGroup> ().DOFade (0.5f, 0.15f);
		}

		public void OnPointerUp ()
		{
			GameObject buttonObj = EventSystem.current.currentSelectedGameObject.gameObject;
			buttonObj.GetComponent<CanvasGroup> ().DOFade (1, 0.15f);
		}
	}

}
