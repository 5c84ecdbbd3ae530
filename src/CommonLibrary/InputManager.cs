using UnityEngine;
namespace CommonLibrary
{
	public static class InputManager
	{
		public static bool IsBeganSingleTap{
			get{
				bool ret = false;
				// Only the first touch is checked, so a second finger beginning does not count.
				if(0 < Input.touchCount && Input.touches [0].phase == TouchPhase.Began) {
					ret = true;
				}
				return ret;
			}
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="InputManager"/> is end single pressed.
		/// </summary>
		/// <value><c>true</c> if is end single pressed; otherwise, <c>false</c>.</value>
		public static bool IsEndSingleTap{
			get{
				bool ret = false;
				if(0 < Input.touchCount && Input.touches [0].phase == TouchPhase.Ended) {
					ret = true;
				}
				return ret;
			}
		}
		/// <summary>
		/// Singles the position.
		/// </summary>
		/// <value>The single position.</value>
		public static Vector2 SinglePosition{
			get{
				Vector2 ret = Vector2.zero;
				// Returns Vector2.zero unless exactly one finger is down.
				if (InputManager.IsSingleTap) {
					ret = Input.GetTouch (0).position;
				} 
				return ret;
			}
		}
		/// <summary>
		/// Firsts the position.
		/// </summary>
		/// <value>The first position.</value>
		public static Vector2 FirstPosition {
			// Has no touch-count guard, so reading it with no touches throws from Input.GetTouch.
			get{return Input.GetTouch (0).position;}
		}
		/// <summary>
		/// Gets the double distance.
		/// </summary>
		/// <value>The double distance.</value>
		public static float DoubleDistance{
			get {
				float ret = 0f;
				// Gives 0 unless exactly two fingers are down, e.g. touches at (0,0) and (3,4)
				// give 5.
				if (InputManager.IsDoubleTap) {
					ret = (Input.GetTouch (1).position - Input.GetTouch (0).position).magnitude;
				}
				return ret;
			}
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="InputManager"/> is single tap.
		/// </summary>
		/// <value><c>true</c> if is single tap; otherwise, <c>false</c>.</value>
		public static bool IsSingleTap{
			get {
				// True only for exactly one touch; two or more give false.
				return Input.touchCount == 1;
			}
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="InputManager"/> is double tap.
		/// </summary>
		/// <value><c>true</c> if is double tap; otherwise, <c>false</c>.</value>
		public static bool IsDoubleTap
		{
			get {
				return Input.touchCount == 2;
			}
		}
	}
}
