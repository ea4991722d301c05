/*
 * Coin pickup for balls. It plays a sound and notifies its subscriber if one is set, then always
 * destroys itself on ball contact.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddCoin : MonoBehaviour
	{
		public Action<AddCoin> OnCollision;

		public int rowIndex;
		public int colIndex;

		private void OnTriggerEnter2D (Collider2D other)
		{
			if (other.CompareTag (Constants.BALL_TAG)) {
				if (OnCollision != null) {
					SoundManager._obj.PlayCoinSound ();
					OnCollision (this);
				}
				Destroy (gameObject);
			}
		}
	}
}
