using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WellaVik.BB
{
	/// <summary>
	/// Aims and launches the turn's balls from its position on the floor.
	/// </summary>
	public class Player : MonoBehaviour
	{
		public static Player _obj;

		public GameObject ballPrefab;
		public float ballSpeed = 10f;
		public float launchInterval = 0.1f;
		public int ballCount = 1;
		public bool isShooting;
		public bool isLaunchDone;
		public List<Ball> balls = new List<Ball> ();

		void Awake ()
		{
			_obj = this;
		}

		/// <summary>
		/// A press arms the shot; the release shoots toward the touch point while the press is
		/// still held as the game's mouse-down. Aims that are not upward are ignored.
		/// </summary>
		void Update ()
		{
			if (Utility._obj.currentScreen != "GameScreen" || GameManager._obj.isGamePaused || isShooting) {
				return;
			}
			if (Input.GetMouseButtonDown (0)) {
				GameManager._obj.isMouseDown = true;
			}
			if (Input.GetMouseButtonUp (0) && GameManager._obj.isMouseDown) {
				Vector3 aim = Camera.main.ScreenToWorldPoint (Input.mousePosition) - transform.position;
				if (aim.y > 0.1f) {
					StartCoroutine (Shoot (aim.normalized));
				}
			}
		}

		IEnumerator Shoot (Vector3 direction)
		{
			isShooting = true;
			isLaunchDone = false;
			Vector3 start = transform.position;
			for (int i = 0; i < ballCount; i++) {
				CreateBall (start, direction, false);
				yield return new WaitForSeconds (launchInterval);
			}
			isLaunchDone = true;
			GameManager._obj.CheckTurnEnd ();
		}

		/// <summary>
		/// The double ball's extra ball: it counts for this turn until it lands.
		/// </summary>
		public void AddBall (Vector3 position, Vector3 direction)
		{
			CreateBall (position, direction, true);
		}

		void CreateBall (Vector3 position, Vector3 direction, bool isTemp)
		{
			Ball ball = Instantiate (ballPrefab, position, Quaternion.identity).GetComponent<Ball> ();
			ball.isTempBall = isTemp;
			ball.Speed = ballSpeed;
			ball.Direction = direction;
			ball.HitFloor += GameManager._obj.OnBallLanded;
			balls.Add (ball);
			ball.MoveBall ();
		}

		public void SetPositionX (float x)
		{
			transform.position = new Vector3 (x, transform.position.y, 0);
		}

		public void ClearBalls ()
		{
			StopAllCoroutines ();
			foreach (Ball ball in balls) {
				Destroy (ball.gameObject);
			}
			balls.Clear ();
			isShooting = false;
		}
	}
}
