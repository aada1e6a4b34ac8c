// The host's part, which Unity and the scene files do for the real app: builds the three scenes,
// runs the frames, turns typed commands into input and prints the screen.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Game {
	public const string Commands = "commands: tap X Y | drag X1 Y1 X2 Y2 | pinch X Y D1 D2 | wheel X Y N | back | pause | wait S";
	static readonly Vector2[] none = new Vector2[0];
	static GUISkin skin;

	public static void Main (string[] args) {
		int data = Array.IndexOf(args, "--data");
		string folder = data >= 0 && data + 1 < args.Length ? args[data + 1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "ELMENEX Zero");
		Directory.CreateDirectory(folder);
		Start(args.Contains("--desktop"), folder);
		Console.WriteLine(Engine.Printed());
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Console.WriteLine(Run(line));
		}
	}

	// A new run from nothing: loads the splash scene and runs one second.
	public static void Start (bool desktop, string dataPath) {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset(desktop ? RuntimePlatform.LinuxPlayer : RuntimePlatform.Android, dataPath);
		skin = new GUISkin();
		skin.name = "zeroSkin";
		Engine.levels["splash"] = () => {
			Place("persistence", typeof(dataPass), typeof(loading));
			Place("splash", typeof(splash));
		};
		Engine.levels["weaponSelect"] = () => {
			Place("weaponSelect", typeof(weaponSelect), typeof(GUITouchScroll));
			Place("weaponConfirm", typeof(weaponConfirm));
			Place("attachSelect", typeof(attachSelect));
			Place("attachPopUp", typeof(attachPopUp));
		};
		Engine.levels["M16ZeroTarget"] = () => {
			Place("zeroingTarget", typeof(zeroingTarget));
			Place("popUpInfo", typeof(popUpInfo));
			Place("buttonAssets", typeof(buttonAssets));
			Place("sideBar", typeof(sideBar));
			Place("pauseScreen", typeof(pauseScreen));
		};
		Engine.LoadLevel("splash");
		Wait(1);
	}

	// Runs one typed command; answers the screen after it, or a line naming the commands.
	public static string Run (string command) {
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] n = new float[Math.Max(0, words.Length - 1)];
		for (int i = 0; i < n.Length; i++) {
			if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])) {
				return Commands;
			}
		}
		switch (words.FirstOrDefault() + "/" + n.Length) {
			case "tap/2":
				Slide(new[] { new Vector2(n[0], n[1]) }, new[] { new Vector2(n[0], n[1]) }, 0);
				break;
			case "drag/4":
				Slide(new[] { new Vector2(n[0], n[1]) }, new[] { new Vector2(n[2], n[3]) }, (new Vector2(n[2], n[3]) - new Vector2(n[0], n[1])).magnitude);
				break;
			case "pinch/4":
				Slide(new[] { new Vector2(n[0] - n[2] / 2, n[1]), new Vector2(n[0] + n[2] / 2, n[1]) },
					  new[] { new Vector2(n[0] - n[3] / 2, n[1]), new Vector2(n[0] + n[3] / 2, n[1]) }, Math.Abs(n[3] - n[2]));
				break;
			case "wheel/3":
				Engine.Point(new Vector2(n[0], n[1]));
				for (int i = 0; i < Math.Abs(n[2]); i++) {
					Engine.Frame(none, Math.Sign(n[2]) * 0.1f, false);
				}
				Wait(0.5f);
				break;
			case "back/0":
				Engine.Frame(none, 0, true);
				break;
			case "pause/0":
				Engine.Pause();
				Engine.Frame(none, 0, false);
				break;
			case "wait/1":
				Wait(n[0]);
				break;
			default:
				return Commands;
		}
		return Engine.Printed();
	}

	// Press at from, move 10 px a frame to to (the first step takes any remainder), release, half a second.
	static void Slide (Vector2[] from, Vector2[] to, float length) {
		int steps = (int)Math.Ceiling(length / 10);
		Engine.Frame(from, 0, false);
		for (int step = 1; step <= steps; step++) {
			float part = (length - 10 * (steps - step)) / length;
			Engine.Frame(from.Select((p, i) => p + (to[i] - p) * part).ToArray(), 0, false);
		}
		Engine.Frame(none, 0, false);
		Wait(0.5f);
	}

	static void Wait (float seconds) {
		for (int i = 0; i < Math.Round(seconds * Engine.FramesPerSecond) && !Engine.Quitting; i++) {
			Engine.Frame(none, 0, false);
		}
	}

	// Like a scene file: fills the public fields left null with placeholders, the skin, and
	// instances of [System.Serializable] classes whose fields stay at their defaults.
	static void Place (string name, params Type[] scripts) {
		GameObject gameObject = new GameObject(name);
		foreach (Type script in scripts) {
			Component component = gameObject.AddComponent(script);
			foreach (FieldInfo field in script.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				object value = field.GetValue(component);
				Type type = field.FieldType;
				if (type == typeof(Texture2D[])) {
					Texture2D[] textures = (Texture2D[])value ?? new Texture2D[10];
					for (int i = 0; i < textures.Length; i++) {
						textures[i] = textures[i] ?? Placeholder(field.Name + "[" + i + "]");
					}
					field.SetValue(component, textures);
				}
				else if (value == null) {
					field.SetValue(component, type == typeof(Texture2D) ? Placeholder(field.Name) : type == typeof(GUISkin) ? skin
						: type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == script.Assembly && !type.IsArray ? RuntimeHelpers.GetUninitializedObject(type) : null);
				}
			}
		}
	}

	static Texture2D Placeholder (string name) {
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}
}
