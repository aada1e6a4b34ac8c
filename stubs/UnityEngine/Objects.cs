// Stands in for the Unity engine: objects, components and behaviours, kept in the loaded level by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;

		// Passing a component keeps its whole GameObject.
		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, destroyed;

		public GameObject (string name) {
			this.name = name;
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Awake is not sent here, unlike Unity, which calls it inside AddComponent;
		/// Engine.LoadLevel sends it once the level's builder has run.
		/// </summary>
		public Component AddComponent (Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			return component;
		}

		public Component GetComponent (string type) {
			return components.Find(c => c.GetType().Name == type);
		}

		public static GameObject Find (string name) {
			return Engine.objects.Find(o => o.name == name && !o.destroyed);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Component GetComponent (string type) { return gameObject.GetComponent(type); }
	}

	public class MonoBehaviour : Component {
		internal bool started;
		internal int guiDepth;

		public void StartCoroutine (IEnumerator routine) { Engine.StartCoroutine(this, routine); }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute {}
}
