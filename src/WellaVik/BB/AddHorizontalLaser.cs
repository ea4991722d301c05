/*
 * Horizontal laser power-up. On each ball contact that has a subscriber it plays a sound, reports
 * itself and flashes its grandchild effect object for 0.1 seconds. It is hidden at the floor, and
 * CheckBool queues it once for end-of-round removal.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddHorizontalLaser : MonoBehaviour
	{
		public static AddHorizontalLaser _obj;

		public Action<AddHorizontalLaser> OnCollision;
		public bool isAdded;
		private Vector3 startScale;

		public int rowIndex;
		public int colIndex;

		void Awake ()
		{
			_obj = this;

		}
	
		private void OnTriggerEnter2D (Collider2D other)
		{
			if (other.CompareTag (Constants.BALL_TAG)) {
			
				if (OnCollision != null) {
					SoundManager._obj.PlayLaserSound ();
					OnCollision (this);
					// Cancelling the pending hide first keeps an earlier timer from cutting a new
					// flash short when hits come quickly.
					CancelInvoke ("HideLaser");

					// Switching the effect off and then on restarts it, even if it was still
					// showing from the last hit.
					gameObject.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
					gameObject.transform.GetChild (0).GetChild (0).gameObject.SetActive (true);

					Invoke ("HideLaser", 0.1f);
				}

			} else if (other.CompareTag (Constants.FLOOR_TAG)) {
				gameObject.SetActive (false);
			}
		}

		private void HideLaser ()
		{
			gameObject.transform.GetChild (0).GetChild (0).gameObject.SetActive (false);
		}

		void Start ()
		{

		}

		public void CheckBool ()
		{
			if (isAdded == false) {
				isAdded = true;
				GameManager._obj.EndDestroyableObj.Add (this.gameObject);
			}
		}
	}
}
