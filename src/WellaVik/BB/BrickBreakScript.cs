/*
 * Holds a RemoveThisObject method that destroys the object it sits on.
 */
using UnityEngine;

namespace WellaVik.BB
{
	public class BrickBreakScript : MonoBehaviour
	{
		void Start ()
		{
		}

		public void RemoveThisObject ()
		{
			Destroy (gameObject);
		}
	}
}
