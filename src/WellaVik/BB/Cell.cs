using UnityEngine;

namespace WellaVik.BB
{
	/// <summary>
	/// A brick. Its hits left show on the TextMesh label at child 0.
	/// </summary>
	public class Cell : MonoBehaviour
	{
		public int rowIndex;
		public int colIndex;
		[SerializeField] int count;

		public int Count {
			get { return count; }
			set {
				count = value;
				transform.GetChild (0).GetComponent<TextMesh> ().text = value.ToString ();
			}
		}

		/// <summary>
		/// One hit off. At zero the brick leaves the grid and is removed at the end of the frame;
		/// until then further hits in the same frame count nothing.
		/// </summary>
		public void BallHit (Ball ball)
		{
			if (Count <= 0) {
				return;
			}
			Count--;
			if (Count > 0) {
				SoundManager._obj.PlayBrickHitSound ();
			} else {
				SoundManager._obj.PlayBrickZeroSound ();
				GameManager._obj.cells.Remove (transform);
				GetComponent<BrickBreakScript> ().RemoveThisObject ();
			}
		}
	}
}
