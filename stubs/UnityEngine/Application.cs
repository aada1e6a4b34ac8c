// Stands in for the Unity engine: Application, levels loading, WWW and the yield instructions.
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform { get; internal set; }
		public static string persistentDataPath { get; internal set; }
		public static string loadedLevelName { get; internal set; }

		// The level is replaced at the end of the frame.
		public static void LoadLevel (string name) { Engine.pendingLevel = name; }

		// The level is replaced one second later, then the operation is done.
		public static AsyncOperation LoadLevelAsync (string name) {
			AsyncOperation operation = new AsyncOperation();
			operation.level = name;
			operation.dueFrame = Time.frameCount + Engine.FramesPerSecond;
			Engine.loads.Add(operation);
			return operation;
		}

		public static void Quit () { Engine.quitting = true; }
	}

	public class AsyncOperation {
		internal string level;
		internal int dueFrame;
		public bool isDone { get; internal set; }
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	// Reads the file a file:// address names, at once; no other address is served here.
	public class WWW {
		public readonly string text;

		public WWW (string url) {
			text = File.ReadAllText(url.StartsWith("file://") ? url.Substring(7) : url);
		}
	}
}
