using UnityEngine;

namespace WellaVik.BB
{
		public static class CameraTools
		{
				public static Rect GetScreenRect ()
				{
						Camera cam = Camera.main;
					
						// Orthographic size is half the view height, so size 5 gives a
						// 10-unit-high rect, with width set by the aspect.
						float height = 2f * cam.orthographicSize;
			
						// Working out the width:
						float width = height * cam.aspect;
						// Create a rectangle that describes the screen area:
						return new Rect (cam.transform.position.x - (width / 2), cam.transform.position.y - (height / 2), width, height);


			
				}
		}
}
