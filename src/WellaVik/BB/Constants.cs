/*
 * Tag strings for the ball, the floor wall, the bricks and the two kinds of pickup.
 */
namespace WellaVik.BB
{
	public static class Constants
	{
		public const string BALL_TAG = "Ball";
		public const string FLOOR_TAG = "Floor";
		public const string HITABLE_TAG = "Hitable";
		public const string PICKABLE_TAG = "Pickable";
		public const string ENDPICKABLE_TAG = "EndPickable";
	}
}
