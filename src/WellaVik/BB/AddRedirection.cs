/*
 * Redirect power-up that sends a touching ball off at a random upward angle between 30 and 149
 * degrees. It applies the new velocity at once and notifies any subscriber. The pickup stays in
 * play, hides at the floor, and registers once for removal via CheckBool.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class AddRedirection : MonoBehaviour
	{
		public static AddRedirection _obj;

		public Action<AddRedirection> OnCollision;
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
			
				// The redirect runs before the subscriber check, so the ball turns even with no
				// handler attached.
				other.GetComponent<Ball> ().Direction = DegreeToVector2 (UnityEngine.Random.Range (30, 150));

				// The argument-free MoveBall uses the Direction just set to apply the new velocity
				// this frame.
				other.GetComponent<Ball> ().MoveBall ();
			
				if (OnCollision != null) {
					SoundManager._obj.PlayRedirectionSound ();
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
			if (isAdded == false) {
				isAdded = true;
				GameManager._obj.EndDestroyableObj.Add (this.gameObject);
			}
		}
	}

}
