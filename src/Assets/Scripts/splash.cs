/*
 * Draws the persistence object's splash texture over the full screen on every GUI pass, at GUI
 * depth 2.
 */
using UnityEngine;

public class splash : MonoBehaviour {
	
	dataPass persistence;
	
	// Use this for initialization
	void Start () {
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
	}
	
	void OnGUI() {
		GUI.depth = 2;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), persistence.splash);
	
	}
}
