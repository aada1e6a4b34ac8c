using UnityEngine;

public class loading : MonoBehaviour {

	private dataPass persistence;
	private Rect bgRect;
	private Rect gameLoading;

	private int loadCtr;
	
	// Use this for initialization
	void Start () {
		persistence = GameObject.Find ("persistence").GetComponent ("dataPass") as dataPass;

		bgRect = new Rect(0f, 0f, persistence.swidth, persistence.sheight);
		gameLoading = new Rect((persistence.swidth - 730)*0.5f, persistence.sheight-40, 730, 36);
	} // end Start

	// Rendering (GUI Render)
	void OnGUI(){
		//Setting everything up
		GUI.depth = 0;
		// Check if we are loading something
		// If yes, show the splash image and progress bar looping non stop till done
		if (persistence.loading) {
			//Set the background
			GUI.DrawTexture(bgRect, persistence.splash);
			loadCtr = (int)(Mathf.Floor(Time.time%10f * 10f % 10f));
			//Set the loading bar
			GUI.DrawTexture(gameLoading, persistence.loadingBar[loadCtr]);
		}
	}
}
