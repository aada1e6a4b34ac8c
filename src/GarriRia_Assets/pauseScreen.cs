/*
 * Draws the pause menu over the zeroing target scene whenever the shared paused flag is set,
 * inside zeroingTarget's group rect so the button rects are relative to it. Resume clears the flag
 * and starts zeroingTarget's unlockclicks coroutine, reset calls zeroingTarget.resetter, and quit
 * clears the shared selection state and loads weapon selection directly. Start needs objects named
 * persistence and zeroingTarget in the scene.
 */
using UnityEngine;

public class pauseScreen : MonoBehaviour {

	public Texture2D pauseBG;
	
	//Pause vars
	private Rect pauseResetRect;
	private Rect pauseResumeRect;
	private Rect pauseQuitRect;
	
	//Object scripts
	private dataPass persistence;
	private zeroingTarget zeroingTarget;
	
	void Start () {
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
		zeroingTarget = GameObject.Find("zeroingTarget").GetComponent("zeroingTarget") as zeroingTarget;
		
		pauseResumeRect = new Rect(340f,75.25f,217.5f,49.5f);
		pauseResetRect = new Rect(340f,175.25f,217.5f,49.5f);
		pauseQuitRect = new Rect(340f,275.25f,217.5f,49.5f);
	}

	void OnGUI() {
		// At depth 1 this menu sits beneath GUI drawn at depth 0, such as the loading screen.
		GUI.depth = 1;
		GUI.skin = persistence.zeroSkin;
		
		//Draw Paused Image
		if(persistence.paused) {
			GUI.BeginGroup(zeroingTarget.groupRect);
			GUI.DrawTexture(zeroingTarget.bgRect, pauseBG);
			if(GUI.Button(pauseResumeRect, "", persistence.zeroSkin.GetStyle("Pause Resume Button"))) {
				persistence.paused = false;
				StartCoroutine(zeroingTarget.unlockclicks());
			}
			if(GUI.Button(pauseResetRect, "", persistence.zeroSkin.GetStyle("Pause Reset Button"))) {
				persistence.paused = false;
				zeroingTarget.resetter();
			}
			if(GUI.Button(pauseQuitRect, "", persistence.zeroSkin.GetStyle("Pause Quit Button"))) {
				persistence.showAttachConfirm = false;
				persistence.setupStage = 0;
				persistence.weaponSelected = 0;
				persistence.attachSelected = 0;
				persistence.paused = false;
				Application.LoadLevel("weaponSelect");
			}
			GUI.EndGroup();
		}
	}
}
