// Stands in for the Unity engine: input, time and screen, set by Engine.Frame from what the host gives.
namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
		public float deltaTime;
	}

	public static class Input {
		static Vector2[] held = new Vector2[0];
		static Touch[] touchList = new Touch[0];
		static Vector3 mouse;
		static bool mouseDown, mouseUp, keyHeld, keyUp;
		static float wheel;

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButtonDown (int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButton (int button) { return button == 0 && held.Length > 0; }
		public static bool GetMouseButtonUp (int button) { return button == 0 && mouseUp; }
		public static float GetAxis (string axis) { return axis == "Mouse ScrollWheel" ? wheel : 0; }

		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static bool GetKey (KeyCode key) { return keyHeld; }
		public static bool GetKeyUp (KeyCode key) { return keyUp; }

		// Fingers (or the mouse) held this frame, in screen points from the top left; a finger held
		// last frame and not now is released here. On Android the fingers are touches too.
		internal static void Next (Vector2[] points, float notches, bool keyPressed, bool keyReleased) {
			Vector2[] before = held;
			held = points;
			mouseDown = held.Length > 0 && before.Length == 0;
			mouseUp = held.Length == 0 && before.Length > 0;
			if (held.Length > 0) {
				mouse = Flip(held[0]);
			}
			wheel = notches;
			keyUp = keyReleased;
			keyHeld = (keyHeld || keyPressed) && !keyReleased;

			int count = Application.platform == RuntimePlatform.Android ? System.Math.Max(held.Length, before.Length) : 0;
			touchList = new Touch[count];
			for (int i = 0; i < count; i++) {
				Touch touch = new Touch();
				touch.fingerId = i;
				touch.deltaTime = Time.deltaTime;
				if (i >= held.Length) {
					touch.position = Flip(before[i]);
					touch.phase = TouchPhase.Ended;
				}
				else {
					touch.position = Flip(held[i]);
					touch.phase = i >= before.Length ? TouchPhase.Began : (held[i] - before[i]).magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				touchList[i] = touch;
			}
		}

		internal static void Point (Vector2 position) {
			mouse = Flip(position);
		}

		internal static void Clear () {
			held = new Vector2[0];
			touchList = new Touch[0];
			mouse = new Vector3(0, 0, 0);
			mouseDown = mouseUp = keyHeld = keyUp = false;
			wheel = 0;
		}

		// Screen point (top left origin) to Unity's input space (bottom left origin).
		static Vector3 Flip (Vector2 p) { return new Vector3(p.x, Screen.height - p.y, 0); }
	}

	public static class Time {
		public static int frameCount { get; internal set; }
		public static float time { get { return frameCount / (float)Engine.FramesPerSecond; } }
		public static float deltaTime { get { return 1f / Engine.FramesPerSecond; } }
	}

	public static class Screen {
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
	}
}
