/*
 * Draws a history panel at the right screen edge that lists the windage and elevation adjustment
 * of each round in the current session held by persistence. Awake finds the shared scene objects
 * and fixes eight row offsets. OnGUI builds its rects on the first call, then draws only while
 * instructions are hidden, edit mode is off, the target's x scale is 1 and the game is not paused.
 * A collapsed tab button sets the status to "open", and the close button sets it back to "closed"
 * after a short coroutine delay.
 */
using UnityEngine;
using System.Collections;

public class sideBar : MonoBehaviour {

	public string sideBarStatus;
	
	public Texture2D backGroundTexture;
	public float labelx;
	public float labely;
	
	zeroingTarget zeroingTarget;							//Filled in AWAKE
	buttonAssets buttonAssets;								//Filled in AWAKE
	dataPass persistence;									//takes from dataPass
	
	//boolean
	bool loadDimensions;									//first run.
	
	//rects
	Rect historyGroupRect;
	Rect historyClosedRect;
	Rect historyBGRect;
	Rect historyCloseButtonRect;
	/// <summary>
	/// Rows sit 45 units apart from 8.5, so row i is at 8.5 + 45*i; the loop indexes this by round
	/// number, so only eight rounds fit.
	/// </summary>
	float [] historyOffY;									//store all the Y offsets for the history rects.
	Rect windageIconRect, elevationIconRect;
	Rect windageArrowRect, elevationArrowRect;
	Rect windageTextRect, elevationTextRect;
	Rect xRect;
	public Rect absoluteCloseRect;
	//Data Objects
	public Directions[] directions;							//struct list of Directions
	//Methods.
	void Awake() {
		zeroingTarget = GameObject.Find("zeroingTarget").GetComponent("zeroingTarget") as zeroingTarget;
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
		buttonAssets = GameObject.Find("buttonAssets").GetComponent("buttonAssets") as buttonAssets;
		sideBarStatus = "closed";
		labelx = 0;
		labely = 0;
		directions = new Directions[8];
		loadDimensions = true;
		historyOffY = new float[8];
		historyOffY[0] = 8.5f;
		historyOffY[1] = 53.5f;
		historyOffY[2] = 98.5f;
		historyOffY[3] = 143.5f;
		historyOffY[4] = 188.5f;
		historyOffY[5] = 233.5f;
		historyOffY[6] = 278.5f;
		historyOffY[7] = 323.5f;
	} //end Awake
	
	void OnGUI () {
		GUI.skin = persistence.zeroSkin;
		GUI.depth = 2;
		
		//Initialize rects.
		if(loadDimensions){
		loadDimensions = false;
		historyClosedRect = new Rect(persistence.swidth - 56.5f, (persistence.sheight - 392.5f)*.5f, 56.5f, 392.5f);
		historyGroupRect= new Rect(persistence.swidth - 172, (persistence.sheight - 388)*.5f, 225, 396);
		historyBGRect = new Rect(61, 0, 181, 396);  //make it fit with new dimensions.
		historyCloseButtonRect = new Rect(0, 336, 61,44);
		// The close button in screen coordinates with y counted from the bottom edge; for sheight
		// 768 the group y is (768-388)*.5 = 190, giving 768-190-336-44 = 198.
		absoluteCloseRect = new Rect(historyGroupRect.x , persistence.sheight - historyGroupRect.y - historyCloseButtonRect.y - historyCloseButtonRect.height, 61,44 );
			windageArrowRect = new Rect(25, 0, 32, 16);
			elevationArrowRect = new Rect(25, 22.5f, 32, 16);
			windageTextRect = new Rect(41, 0, 64, 22.5f);
			elevationTextRect = new Rect(41, 22.5f, 64, 22.5f);
			windageIconRect = new Rect(0, 0, 32, 32);
			elevationIconRect = new Rect(0, 22, 32, 32);
			xRect = new Rect(16, 0, 64,45);
		}
		
		if(zeroingTarget.showInstr == 0 && !buttonAssets.editMode  && zeroingTarget.tScale.x == 1 && !persistence.paused){
		
			GUI.depth = 0;
			//always visible
			//when status touched
			if (sideBarStatus == "closed"){
				
				if(GUI.Button(historyClosedRect, "", persistence.zeroSkin.GetStyle("History Open"))){
					sideBarStatus = "open";
				}
			}
			//when button has been toggled
			 if(sideBarStatus == "open"){
				GUI.BeginGroup(historyGroupRect);
				GUI.DrawTexture(historyBGRect, backGroundTexture);
				if(GUI.Button(historyCloseButtonRect, "", persistence.zeroSkin.GetStyle("Close Button"))){
					// The panel keeps drawing for the 0.1 seconds until closeDelay resets the
					// status.
					StartCoroutine(closeDelay());
				}
				
				//beginning of group
				for(int i=0; i < persistence.thisSession.rounds; i++){
					GUI.BeginGroup(new Rect(73, historyOffY[i], 144, 115));
				GUI.DrawTexture(windageIconRect, persistence.windageIcon[persistence.imageIndex]);
				GUI.DrawTexture(elevationIconRect, persistence.elevationIcon[persistence.imageIndex]);
				// A negative windage draws the clockwise arrow and a positive one the
				// counter-clockwise arrow, while elevation below uses the reverse pairing; zero
				// draws no arrow.
				if(persistence.thisSession.windage[i] < 0 )
					GUI.DrawTexture(windageArrowRect, persistence.clockwise);
				else if(persistence.thisSession.windage[i] > 0)
					GUI.DrawTexture(windageArrowRect, persistence.cclockwise);
				
				if(persistence.thisSession.elevation[i] < 0 )
					GUI.DrawTexture(elevationArrowRect, persistence.cclockwise);
				else if(persistence.thisSession.elevation[i] > 0)
					GUI.DrawTexture(elevationArrowRect, persistence.clockwise);
					
				// Invalid rounds show only an X; valid rounds show absolute counts, since the
				// arrow already carries the sign.
				if(!persistence.thisSession.valid[i])
					GUI.Label(xRect, "X", persistence.zeroSkin.GetStyle("X Text"));	
				else {	
				GUI.Label(windageTextRect, Mathf.Abs(persistence.thisSession.windage[i]).ToString(), persistence.zeroSkin.GetStyle("History Text"));
				GUI.Label(elevationTextRect, Mathf.Abs(persistence.thisSession.elevation[i]).ToString(), persistence.zeroSkin.GetStyle("History Text"));
				}
				GUI.EndGroup();		
				}
				GUI.EndGroup();
			}//end_status open
		}//end show instr
	}//end OnGUI
	
	IEnumerator closeDelay(){
		yield return new WaitForSeconds(.1f);
		sideBarStatus = "closed";
	}
}
