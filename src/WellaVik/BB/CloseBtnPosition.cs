/*
 * Shifts this element's anchored x position once at Start by ExternalParties' Back_xOffset,
 * keeping its y position.
 */
using UnityEngine;
namespace WellaVik.BB
{
	public class CloseBtnPosition : MonoBehaviour
	{
		Vector2 _pos;
		float _newX;

		void Start ()
		{
			_pos = GetComponent<RectTransform> ().anchoredPosition;
			_newX = _pos.x + ExternalParties._obj.Back_xOffset;
			GetComponent<RectTransform> ().anchoredPosition = new Vector2 (_newX, _pos.y);
		}
	}
}
