/*
 * Reduces a width-to-height ratio to a small whole-number pair such as 16:9. The input can be the
 * screen size, two ints or a Vector2. Every overload runs the same search: multiply the ratio by
 * 1, 2, 3 and so on until the product, rounded to two decimals, equals its nearest integer. The
 * Vector2 overloads return (product, multiplier), and the AsFloat overloads divide that pair back
 * into one number.
 */
using System;
using UnityEngine;

public static class AspectRatio
{
	public static Vector2 GetAspectRatio ()
	{
		// The cast makes this a float division, so 1920 / 1080 gives about 1.7778 and not 1.
		float ratio = (float)Screen.width / Screen.height;
		
		int i = 0;
		// For 1920x1080, multipliers 1 through 8 give values such as 1.78 or 3.56 that miss their
		// nearest integer, while 9 gives 16.00, so the loop stops with i = 9.
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		// x is the rounded product and y the multiplier, so 1920x1080 yields (16, 9).
		return new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
	}

	public static Vector2 GetAspectRatio (int x, int y)
	{
		float ratio = (float)x / y;
		
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		return new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
	}

	public static Vector2 GetAspectRatio (Vector2 xy)
	{
		float ratio = xy.x / xy.y;
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		return new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);

	}

	public static Vector2 GetAspectRatio (int x, int y, bool debug)
	{
		float ratio = (float)x / y;
		
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		return new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
	}
	
	public static Vector2 GetAspectRatio (Vector2 xy, bool debug)
	{
		float ratio = xy.x / xy.y;
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		return new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
		
	}

	public static float GetAspectRatioAsFloat ()
	{
		float ratio = (float)Screen.width / Screen.height;

		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		Vector2 a = new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
		// Dividing the reduced pair gives 16 / 9, about 1.7778, for the example above.
		return a.x / a.y;
	}

	public static float GetAspectRatioAsFloat (int x, int y)
	{
		float ratio = (float)x / y;
		
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		Vector2 a = new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
		return a.x / a.y;
	}
	
	public static float GetAspectRatioAsFloat (Vector2 xy)
	{
		float ratio = xy.x / xy.y;
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		Vector2 a = new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
		return a.x / a.y;
	}

	public static float GetAspectRatioAsFloat (int x, int y, bool debug)
	{
		float ratio = (float)x / y;
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		Vector2 a = new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
		return a.x / a.y;
	}

	public static float GetAspectRatioAsFloat (Vector2 xy, bool debug)
	{
		float ratio = xy.x / xy.y;
		int i = 0;
		do {
			i++;
		} while(System.Math.Round ((ratio * i), 2) != Mathf.RoundToInt (ratio * i));
		Vector2 a = new Vector2 ((float)System.Math.Round ((ratio * i), 2), i);
		return a.x / a.y;
	}
}
