/*
 * Power-up that gives a touching ball one bounce off the bottom wall. It clears that ball's
 * double-bounce and double-ball availability and swaps its sprite. The pickup itself survives the
 * hit, hides at the floor, and registers once for end-of-round removal via CheckBool.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddDoubleBounce : MonoBehaviour
	{
		public static AddDoubleBounce _obj;

		public Action<AddDoubleBounce> OnCollision;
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
			
				// The availability flag makes the upgrade apply only once per ball, however many
				// double-bounce pickups it touches.
				if (other.GetComponent<Ball> ().isDoubleBounceAvailable) {
					other.GetComponent<Ball> ().isDoubleBounceAvailable = false;
					// Ball's bottom-wall handling reads this flag: it reflects once and resets it
					// instead of ending the ball.
					other.GetComponent<Ball> ().isDoubleBounce = true;
					other.GetComponent<Ball> ().isDoubleBallAvailable = false;
					other.GetComponent<SpriteRenderer> ().sprite = GameManager._obj.doubleBounce_Image;
					SoundManager._obj.PlayDoubleBounceSound ();
				}
			
				if (OnCollision != null) { 
					OnCollision (this);
				}  

			} else if (other.CompareTag (Constants.FLOOR_TAG)) {
				gameObject.SetActive (false);
			}
		}

		void Start ()
		{
		
		}

		/// <summary>
		/// Called through SendMessage from Ball; isAdded stops a second registration in
		/// EndDestroyableObj.
		/// </summary>
		public void CheckBool ()
		{
			if (isAdded == false) {
				isAdded = true;
				GameManager._obj.EndDestroyableObj.Add (this.gameObject);
			}
		}
	}
}
