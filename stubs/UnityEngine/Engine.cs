// Stands in for the Unity engine: the frame loop that a host drives. The host registers each level's
// builder, loads the first level and runs frames with the input it was given.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public const int FramesPerSecond = 30;
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		static readonly List<Routine> routines = new List<Routine>();
		internal static string pendingLevel;
		internal static bool quitting;

		class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		public static bool Quitting { get { return quitting; } }

		// The screen of the last repaint pass, one line an item, back to front.
		public static string Printed () { return string.Join("\n", GUI.screen); }

		// A new run from nothing.
		public static void Reset (RuntimePlatform platform, string dataPath) {
			levels.Clear();
			objects.Clear();
			loads.Clear();
			routines.Clear();
			GUI.screen.Clear();
			Input.Clear();
			pendingLevel = null;
			quitting = false;
			Time.frameCount = 0;
			Application.platform = platform;
			Application.persistentDataPath = dataPath;
			Application.loadedLevelName = null;
		}

		// Destroys all but the kept objects, builds the level, then wakes each of its components.
		public static void LoadLevel (string name) {
			foreach (GameObject gone in objects.Where(o => !o.kept).ToList()) {
				gone.destroyed = true;
				objects.Remove(gone);
			}
			routines.RemoveAll(r => r.owner.gameObject.destroyed);
			int first = objects.Count;
			Application.loadedLevelName = name;
			levels[name]();
			foreach (Component component in objects.Skip(first).SelectMany(o => o.components).ToList()) {
				Send(component, "Awake");
			}
		}

		// One frame: points are the fingers (or the mouse button) held, in screen points.
		public static void Frame (Vector2[] points, float wheel, bool back) {
			AsyncOperation due = loads.Find(l => Time.frameCount >= l.dueFrame);
			if (due != null) {
				loads.Remove(due);
				LoadLevel(due.level);
				due.isDone = true;
			}
			Input.Next(points, wheel, back, back);
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours()) {
				Send(behaviour, "Update");
			}
			foreach (Routine routine in routines.ToList()) {
				if (routines.Contains(routine) && Ready(routine)) {
					Step(routine);
				}
			}

			List<MonoBehaviour> backToFront = Behaviours().OrderByDescending(b => b.guiDepth).ToList();
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
				GUI.repaint = false;
				GUI.used = false;
				for (int i = backToFront.Count - 1; i >= 0; i--) {
					OnGUI(backToFront[i]);
				}
			}
			GUI.repaint = true;
			GUI.screen.Clear();
			GUI.screen.Add("level " + Application.loadedLevelName);
			foreach (MonoBehaviour behaviour in backToFront) {
				OnGUI(behaviour);
			}

			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
			Time.frameCount++;
		}

		// The mouse moves there, no button held (desktop).
		public static void Point (Vector2 position) {
			Input.Point(position);
		}

		// The app goes to the background and returns.
		public static void Pause () {
			foreach (MonoBehaviour behaviour in Behaviours()) {
				Send(behaviour, "OnApplicationPause", true);
				Send(behaviour, "OnApplicationPause", false);
			}
		}

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator body) {
			Routine routine = new Routine();
			routine.owner = owner;
			routine.body = body;
			routines.Add(routine);
			Step(routine);
		}

		static bool Ready (Routine routine) {
			if (routine.body.Current is WaitForSeconds) {
				return Time.time >= routine.until;
			}
			if (routine.body.Current is AsyncOperation) {
				return ((AsyncOperation)routine.body.Current).isDone;
			}
			return Time.frameCount > routine.frame;
		}

		static void Step (Routine routine) {
			try {
				if (!routine.body.MoveNext()) {
					routines.Remove(routine);
					return;
				}
			}
			catch (Exception e) {
				Console.Error.WriteLine(e);
				routines.Remove(routine);
				return;
			}
			routine.frame = Time.frameCount;
			if (routine.body.Current is WaitForSeconds) {
				routine.until = Time.time + ((WaitForSeconds)routine.body.Current).seconds;
			}
		}

		static List<MonoBehaviour> Behaviours () {
			return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}

		static void OnGUI (MonoBehaviour behaviour) {
			GUI.Begin(behaviour.guiDepth);
			Send(behaviour, "OnGUI");
			behaviour.guiDepth = GUI.depth;
		}

		// Calls a message by name, private or public; an exception goes to stderr and the frame goes on.
		static void Send (Component component, string message, params object[] args) {
			MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) {
				return;
			}
			try {
				method.Invoke(component, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}
	}
}
