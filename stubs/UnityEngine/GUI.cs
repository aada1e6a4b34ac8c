// Stands in for the Unity engine: the immediate-mode GUI. Engine runs an event pass (when the pointer
// went down or up) and a repaint pass, which keeps one line per item drawn on the screen.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public class Texture2D : Object {
		public Texture2D (int width, int height) {}
	}

	public class GUIStyle {
		public string name;
	}

	// The skin asset is not in the sources: this placeholder answers a style of any name.
	public class GUISkin : Object {
		public GUIStyle GetStyle (string styleName) {
			GUIStyle style = new GUIStyle();
			style.name = styleName;
			return style;
		}
	}

	public static class GUI {
		public static int depth;
		public static GUISkin skin;
		public static Matrix4x4 matrix;

		internal static bool repaint, used;
		internal static readonly List<string> screen = new List<string>();
		static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		static readonly Stack<Rect> clips = new Stack<Rect>();
		static Vector2 offset;
		static Rect clip;

		// Called before each OnGUI.
		internal static void Begin (int behaviourDepth) {
			depth = behaviourDepth;
			matrix = Matrix4x4.identity;
			offsets.Clear();
			clips.Clear();
			offset = Vector2.zero;
			clip = new Rect(0, 0, Screen.width, Screen.height);
		}

		public static void DrawTexture (Rect position, Texture2D image) {
			Draw("texture " + image.name, position);
		}

		public static void Label (Rect position, string text, GUIStyle style) {
			Draw("label " + Quote(text, style), position);
		}

		// Takes the pointer's up-event when its rect holds the pointer.
		public static bool Button (Rect position, string text, GUIStyle style) {
			Rect onScreen = Draw("button " + Quote(text, style), position);
			if (!repaint && !used && Input.GetMouseButtonUp(0) && Holds(onScreen)) {
				used = true;
				return true;
			}
			return false;
		}

		// True while the pointer is held inside it.
		public static bool RepeatButton (Rect position, string text, GUIStyle style) {
			Rect onScreen = Draw("button " + Quote(text, style), position);
			return repaint && Input.GetMouseButton(0) && Holds(onScreen);
		}

		public static void BeginGroup (Rect position) {
			Push(position, Vector2.zero);
		}

		public static void EndGroup () {
			offset = offsets.Pop();
			clip = clips.Pop();
		}

		public static Vector2 BeginScrollView (Rect position, Vector2 scrollPosition, Rect viewRect) {
			scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Mathf.Max(0, viewRect.width - position.width));
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, viewRect.height - position.height));
			Push(position, scrollPosition);
			return scrollPosition;
		}

		public static void EndScrollView () {
			EndGroup();
		}

		static void Push (Rect position, Vector2 scroll) {
			Rect outer = clip, inner = ToScreen(position);
			float x = Mathf.Max(outer.x, inner.x), y = Mathf.Max(outer.y, inner.y);
			offsets.Push(offset);
			clips.Push(outer);
			clip = new Rect(x, y, Mathf.Max(0, Mathf.Min(outer.xMax, inner.xMax) - x), Mathf.Max(0, Mathf.Min(outer.yMax, inner.yMax) - y));
			offset = offset + new Vector2(position.x, position.y) - scroll;
		}

		// Records the item in the repaint pass unless clipped away; answers its rect on the screen.
		static Rect Draw (string item, Rect position) {
			Rect onScreen = ToScreen(position);
			if (repaint && clip.Overlaps(onScreen)) {
				screen.Add(item + " " + Number(onScreen.x) + "," + Number(onScreen.y) + " " + Number(onScreen.width) + "x" + Number(onScreen.height));
			}
			return onScreen;
		}

		static Rect ToScreen (Rect position) {
			Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.x + offset.x, position.y + offset.y, 0));
			Vector3 max = matrix.MultiplyPoint3x4(new Vector3(position.xMax + offset.x, position.yMax + offset.y, 0));
			return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
		}

		static bool Holds (Rect onScreen) {
			Vector2 pointer = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			return onScreen.Contains(pointer) && clip.Contains(pointer);
		}

		static string Quote (string text, GUIStyle style) {
			return "\"" + text.Replace("\n", "\\n") + "\" [" + style.name + "]";
		}

		static string Number (float f) {
			return f.ToString(CultureInfo.InvariantCulture);
		}
	}
}
