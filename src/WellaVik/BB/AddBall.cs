/*
 * Pickup that reacts when a ball enters its trigger. With a subscriber it plays a sound and
 * reports itself. It is destroyed on any ball contact and hidden when it reaches the floor.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddBall : MonoBehaviour
	{
		public Action<AddBall> OnCollision;
		private Vector3 startScale;

		public int rowIndex;
		public int colIndex;

	
		private void OnTriggerEnter2D (Collider2D other)
		{
			if (other.CompareTag (Constants.BALL_TAG)) {
				if (OnCollision != null) {
					SoundManager._obj.PlayAddBallSound ();
					OnCollision (this);
				}
				// Destruction happens even when no handler is attached, so the pickup is consumed
				// either way.
				Destroy (gameObject);
			} else if (other.CompareTag (Constants.FLOOR_TAG)) {
				gameObject.SetActive (false);
			}
		}

		void Start ()
		{
			
		}
	}
}
