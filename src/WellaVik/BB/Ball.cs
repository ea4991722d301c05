/*
 * Moves a ball by setting its Rigidbody2D velocity from a normalized Direction times Speed. Two
 * paths steer it. FixedUpdate raycasts ahead to bounce off named walls and cells, and the trigger
 * handler covers walls, the bottom wall and end-pickables. Leaving play, by the floor or a skull,
 * stops the ball and raises HitFloor with a reason string. A timer nudges the direction downward
 * if the ball goes 12 seconds without touching a cell or pickable.
 */
using System;
using UnityEngine;

namespace WellaVik.BB
{
	public class Ball : MonoBehaviour
	{
		public static Ball _obj;

		/// <summary>
		/// Receives the ball and either "Floor" or "Skull"; with no subscriber the ball is not
		/// stopped at the bottom wall.
		/// </summary>
		public Action<Ball, string> HitFloor;

		public Rigidbody2D myRigidbody;
		private Vector2 _ballPos;
		public float Speed { get; set; }

		public Vector3 Direction { get; set; }
		public bool isHittedFloor;

		private float _scaleX;

		private float timer;
		private float leftX;
		private float rightX;
		private float topY;
		private float bottomY;
		public bool isDoubleBounceAvailable = true;
		public bool isDoubleBallAvailable = true;
		public bool isDoubleBounce;

		public bool isTempBall;
		private float borderThickness = 0.1f;

		void Awake ()
		{
			_obj = this;
		}

		void Start ()
		{
			// Caches the play-area bounds from GameManager, so GameManager._obj must exist before
			// this Start runs.
			_ballPos = transform.position;
			_scaleX = transform.localScale.x / 2;


			leftX = GameManager._obj.leftXY.x;
			rightX = GameManager._obj.rightXY.x;
			topY = GameManager._obj.topXY.y;
			bottomY = GameManager._obj.bottomXY.y;

		}

		private float timeToConsiderBeingStuck = 12;

		// called before physics calcuations; good for raycasts
		void FixedUpdate ()
		{
			if (GameManager._obj.isGamePaused == true) {
				return;
			}
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so timer counts physics
			// time since the last cell or pickable contact.
			timer += Time.deltaTime;

			offsetDirection = Vector3.zero;
			// After 12 seconds the direction gets a downward push of 0.5 and is renormalized. A
			// ball stuck on a flat path, such as (1, 0), becomes about (0.89, -0.45).
			if(timer >= timeToConsiderBeingStuck && gameObject.activeSelf) {
				timer = 0;

				offsetDirection = baseOffsetDirection;
				Direction += offsetDirection;
				MoveBall (Direction);
			}
			// Looks ahead 1.2 times the distance covered this step so a contact is caught before
			// the ball passes it; the mask skips layer 8.
			RaycastHit2D hit = Physics2D.Raycast (transform.position, Direction, (Speed * Time.deltaTime) * 1.2F, ~(1 << 8));
			if (hit) {
				if (hit.collider.tag != Constants.HITABLE_TAG && hit.collider.tag != Constants.BALL_TAG && hit.collider.tag != Constants.ENDPICKABLE_TAG && hit.collider.tag != Constants.PICKABLE_TAG) {
				}
				// Walls are recognized by object name, so renaming the wall objects disables these
				// bounces.
				if (hit.collider.name == "LeftWall" && isDoubleBounce == true) {

					Direction = Vector3.Reflect (Direction, Vector3.right);
					MoveBall (Direction);

				} else if (hit.collider.name == "LeftWall" && isDoubleBounce == false) {
					Direction = Vector3.Reflect (Direction, Vector3.right);
					MoveBall (Direction);
				}

				if (hit.collider.name == "TopWall" && isDoubleBounce == true) {
					Direction = Vector3.Reflect (Direction, Vector3.down);
					MoveBall (Direction);

				} else if (hit.collider.name == "TopWall" && isDoubleBounce == false) {
					Direction = Vector3.Reflect (Direction, Vector3.down);
					MoveBall (Direction);

				}
				if (hit.collider.name == "RightWall" && isDoubleBounce == true) {
					Direction = Vector3.Reflect (Direction, Vector3.left); 
					MoveBall (Direction);

				} else if (hit.collider.name == "RightWall" && isDoubleBounce == false) {
					Direction = Vector3.Reflect (Direction, Vector3.left);
					MoveBall (Direction);

				}
				// With a double bounce pending, the raycast leaves the bottom wall to the trigger
				// handler, which spends the extra bounce.
				if (hit.collider.name == "BottomWall" && isDoubleBounce == true) {
					return;
					
				}
				if (hit.collider.CompareTag (Constants.HITABLE_TAG)) {

					// Assumes every object tagged as hitable carries a Cell component.
					Cell cell = hit.collider.GetComponent<Cell> ();
					cell.BallHit (this);
					timer = 0;
					// offsetDirection is zero unless the stuck nudge fired on this same step, in
					// which case the push carries into the bounce.
					Direction = Vector3.Reflect (Direction, hit.normal) + offsetDirection;

					
					MoveBall (Direction);
				}
			
				if (hit.collider.tag == Constants.FLOOR_TAG) {
					return;
				}

				// Touching a pickable also resets the stuck timer.
				if (hit.collider.CompareTag (Constants.PICKABLE_TAG)) {
					timer = 0;
					return;
				}
				if (hit.collider.CompareTag (Constants.ENDPICKABLE_TAG)) {
					timer = 0;
					return;
				}
			}
	
		}

		private void OnEnable ()
		{
			// Reset on enable so a reused ball starts with no floor contact and a fresh stuck
			// timer.
			isHittedFloor = false;
			timer = 0;
		}

		private void OnDisable ()
		{
			timer = 0;
		}


		private Vector3 offsetDirection = new Vector3 ();
		/// <summary>
		/// The downward push the stuck check applies, half a unit straight down before
		/// renormalizing.
		/// </summary>
		private Vector3 baseOffsetDirection = Vector3.down * 0.5F;

		private void OnTriggerEnter2D (Collider2D other)
		{

			if (other.tag != Constants.HITABLE_TAG && other.tag != Constants.BALL_TAG && other.tag != Constants.ENDPICKABLE_TAG && other.tag != Constants.PICKABLE_TAG) {

			}
			if (other.name == "LeftWall" && isDoubleBounce == true) {
				Direction = Vector3.Reflect (Direction, Vector3.right);
				MoveBall (Direction);

			} else if (other.name == "LeftWall" && isDoubleBounce == false) {
				Direction = Vector3.Reflect (Direction, Vector3.right);
				MoveBall (Direction);
			}

			if (other.name == "TopWall" && isDoubleBounce == true) {
				Direction = Vector3.Reflect (Direction, Vector3.down);
				MoveBall (Direction);

			} else if (other.name == "TopWall" && isDoubleBounce == false) {
				Direction = Vector3.Reflect (Direction, Vector3.down);
				MoveBall (Direction);

			}
			if (other.name == "RightWall" && isDoubleBounce == true) {
				Direction = Vector3.Reflect (Direction, Vector3.left); 
				MoveBall (Direction);

			} else if (other.name == "RightWall" && isDoubleBounce == false) {
				Direction = Vector3.Reflect (Direction, Vector3.left);
				MoveBall (Direction);

			}
			// A pending double bounce is spent here: the ball reflects upward once, and the next
			// bottom contact ends it.
			if (other.name == "BottomWall") {
				if (isDoubleBounce == true) {
					isDoubleBounce = false;
					timer = 0;
					Direction = Vector3.Reflect (Direction, Vector3.up);
					MoveBall ();
					
				} else if (HitFloor != null) {
					StopBall ();
					HitFloor (this, "Floor");
				}
			
				
			} else if (other.CompareTag (Constants.ENDPICKABLE_TAG)) {
				// The SendMessage call reaches the CheckBool methods of the pickup classes,
				// queuing the object once for end-of-round removal.
				other.gameObject.SendMessage ("CheckBool");
				// The skull is found by its spawned clone name; the ball only stops here if a
				// HitFloor handler is attached.
				if (other.name == "AddSkull(Clone)") {
					if (HitFloor != null) {
						StopBall ();
						HitFloor (this, "Skull");
					}
				}

			}

		}

		/// <summary>
		/// Normalizes on each call, so Direction may hold any length while velocity magnitude stays
		/// equal to Speed.
		/// </summary>
		public void MoveBall ()
		{
			myRigidbody.velocity = Direction.normalized * Speed;
		}

		/// <summary>
		/// Stores the normalized direction as well; passing a Vector3 Direction here drops its z
		/// component.
		/// </summary>
		public void MoveBall (Vector2 movement)
		{
			Direction = movement.normalized;
			myRigidbody.velocity = Direction * Speed;
		}

		public void StopBall ()
		{
			myRigidbody.velocity = Vector2.zero;
		}
	}
}
