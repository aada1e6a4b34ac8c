/*
 * Shows the confirmation step of weapon choice: once a weapon index is set while the setup stage
 * is 0, it draws that rifle's image, a prompt and Back and Confirm buttons. Back clears the
 * choice, and Confirm clears the attachment choice and moves setup to stage 1. All layout rects
 * are computed once in Start from the persistence screen size.
 */
using UnityEngine;

public class weaponConfirm : MonoBehaviour {
	dataPass persistence;
	
	
	public Texture2D[] weaponImage;									//all possible rifles
	private Rect[] weaponImageRect;
	
	
	
	private Rect backRect;
	private Rect confirmRect;
	
	private Rect confirmLabelRect;
	
	// Use this for initialization
	void Start () {
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
		
		
		weaponImageRect = new Rect[6];
		weaponImageRect[0]= new Rect(0, 0, 0, 0);
		// Slot 0 means no weapon, so it gets an empty rect. Each other rect centers its image
		// horizontally, and vertically inside the band from 85 pixels below the top to 148 above
		// the bottom; with swidth 1024, x = (1024-775)*0.5 = 124.5.
		weaponImageRect[1]= new Rect((persistence.swidth - 775) *.5f, 85 + (persistence.sheight-233-216) *.5f, 775 , 216);
		weaponImageRect[2]= new Rect((persistence.swidth - 775) *.5f, 85 + (persistence.sheight-233-216) *.5f, 775 , 216);
		weaponImageRect[3]= new Rect((persistence.swidth - 632) *.5f, 85 + (persistence.sheight-233-247) *.5f, 632 , 246);
		weaponImageRect[4]= new Rect((persistence.swidth - 632) *.5f, 85 + (persistence.sheight-233-247) *.5f, 632 , 246);
		weaponImageRect[5]= new Rect((persistence.swidth - 764) *.5f, 85 + (persistence.sheight-233-218) *.5f, 764 , 218);
		backRect = new Rect(50 + (persistence.swidth - 800)*.5f, persistence.sheight - 114, 232, 92);
		// The Confirm button mirrors Back inside a centered 800-wide area: with swidth 1024, Back
		// sits at x 162 and Confirm at x 630, each 50 pixels in from that area's edge.
		confirmRect = new Rect(persistence.swidth - 282 - (persistence.swidth-800)*.5f, persistence.sheight - 114, 232,92);
		confirmLabelRect = new Rect(0, persistence.sheight - (125 + 25), persistence.swidth , 36);
	}
	
	void OnGUI() {
		GUI.depth = 1;
		// Index 0 means nothing is chosen, and stage 0 is weapon selection, so the prompt goes
		// away once Confirm moves setup on.
		if(persistence.weaponSelected != 0 && persistence.setupStage == 0){
			GUI.DrawTexture(weaponImageRect[persistence.weaponSelected], weaponImage[persistence.weaponSelected]);
			GUI.Label(confirmLabelRect, "Choose " + persistence.weaponNames[persistence.weaponSelected] + "?", persistence.zeroSkin.GetStyle("Choice Confirm Label Black"));
			// The same text is drawn twice, first in the black style and then in the plain style
			// on top of it.
			GUI.Label(confirmLabelRect, "Choose " + persistence.weaponNames[persistence.weaponSelected] + "?", persistence.zeroSkin.GetStyle("Choice Confirm Label"));

			if(GUI.Button(backRect, "Back", persistence.zeroSkin.GetStyle("Choice Back"))){
				persistence.weaponSelected = 0;
			}
			// Confirm clears any attachment chosen earlier and hides the attachment confirmation
			// before it moves to stage 1.
			if(GUI.Button(confirmRect, "Confirm", persistence.zeroSkin.GetStyle("Choice Confirm"))){
				persistence.attachSelected = 0;
				persistence.showAttachConfirm = false;
				persistence.setupStage = 1;
			}
		}
	}
}
