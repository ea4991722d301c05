/*
 * Power-up that spawns an extra ball through Player when a real ball touches it. It stays in play
 * after the hit and is hidden on reaching the floor. CheckBool, reached from Ball through
 * SendMessage, queues the object once in GameManager's EndDestroyableObj list.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddDoubleBall : MonoBehaviour
	{
		/// <summary>
		/// Points to whichever instance ran Awake last.
		/// </summary>
		public static AddDoubleBall _obj;

		public Action<AddDoubleBall> OnCollision;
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
			if (other.tag == Constants.BALL_TAG) {
				// Temporary balls do not spawn extras, which stops a spawned ball from multiplying
				// again.
				if (!other.GetComponent<Ball> ().isTempBall) {
					SoundManager._obj.PlayDoubleBallSound ();
					// Random.Range with ints excludes its maximum, so the angle runs from 30 to
					// 149 degrees; the sine is positive there, so the new ball always heads
					// upward.
					Vector3 direction = DegreeToVector2 (UnityEngine.Random.Range (30, 150));
					Player._obj.AddBall (other.transform.position, direction);
				}

				if (OnCollision != null) { 
					OnCollision (this);
				}  

			} else if (other.CompareTag (Constants.FLOOR_TAG)) {
				gameObject.SetActive (false);
			}
		}

		public static Vector2 DegreeToVector2 (float degree)
		{
			return new Vector2 (Mathf.Cos (degree * Mathf.Deg2Rad), Mathf.Sin (degree * Mathf.Deg2Rad));
		}



		void Start ()
		{

		}

		public void CheckBool ()
		{
			// isAdded keeps repeat ball contacts from adding duplicates to the list.
			if (isAdded == false) {
				isAdded = true;
				GameManager._obj.EndDestroyableObj.Add (this.gameObject);
			}
		}
	}
}
