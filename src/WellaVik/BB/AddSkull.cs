/*
 * Skull hazard that plays a sound and notifies its subscriber when a ball touches it. Ball ends
 * its own run when it meets an object named "AddSkull(Clone)". CheckBool queues the skull once for
 * end-of-round removal.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddSkull : MonoBehaviour
	{
		public static AddSkull _obj;

		public Action<AddSkull> OnCollision;
		private Vector3 startScale;
		public bool isAdded;

		public int rowIndex;
		public int colIndex;

		void Awake ()
		{
			_obj = this;
		}
	
		private void OnTriggerEnter2D (Collider2D other)
		{
			if (other.CompareTag (Constants.BALL_TAG)) {
				// The skull is not destroyed here, so it keeps reacting to later balls.
				if (OnCollision != null) { 
					SoundManager._obj.PlaySkullSound ();
					OnCollision (this);
				}
			} else if (other.CompareTag (Constants.FLOOR_TAG)) {
				gameObject.SetActive (false);
			}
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
