/*
 * Draws a vertical panel of CALC, EDIT and UNDO buttons with Unity's immediate-mode GUI, using the
 * zeroingTarget round counter to decide what shows. When the counter is a nonzero multiple of
 * three and the game is not paused, the full panel appears; at any other positive count only UNDO
 * appears. Clicks change state held on zeroingTarget (view offset and scale, strike edit flags,
 * firstCalc, directions) and copy the resulting directions into popUpInfo and a slot of
 * sideBar.directions. Start must resolve the four scene objects before OnGUI runs, and
 * CalculateStatus plus editMode decide which button styles are drawn.
 */
using UnityEngine;

public class buttonAssets : MonoBehaviour {

	public Texture2D buttonBG;
	
	/// <summary>
	/// Set true in Start so that the first OnGUI call builds every rectangle once and later calls
	/// skip it.
	/// </summary>
	private bool loadDimensions;
	/// <summary>
	/// Public, but the first OnGUI call overwrites it, so any value set beforehand is replaced.
	/// </summary>
	public Rect groupRect;
	private Rect buttonBGRect;
	
	//Calculate
	private Rect calcRect;
	//Edit
	private Rect editRect;
	//Undo
	private Rect undoRect;
	
	//Calculate vars
	public string CalculateStatus; //"open" if info about any previous click is displayed, "closed" if not
	
	//Edit vars
	public bool editMode;
	
	//Object scripts
	private zeroingTarget zeroingTarget;
	private popUpInfo popUpInfo;
	private dataPass persistence;
	private sideBar sideBar;
	
	void Start () {
		// Each lookup needs a scene object with exactly this name carrying that component, because
		// OnGUI dereferences all four fields without checks.
		zeroingTarget = GameObject.Find("zeroingTarget").GetComponent("zeroingTarget") as zeroingTarget; 
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
		popUpInfo = GameObject.Find("popUpInfo").GetComponent("popUpInfo") as popUpInfo;
		sideBar = GameObject.Find("sideBar").GetComponent("sideBar") as sideBar;
		
		// Compared as exact strings: "closed" shows the normal CALC style and "open" the active
		// one, while any other value hides CALC entirely.
		CalculateStatus = "closed";
		editMode = false;
		loadDimensions = true;
	}
	
	void OnGUI() {
		// A higher depth draws behind lower ones, so this panel sits under the loading splash
		// drawn at depth 0.
		GUI.depth = 2;
		GUI.skin = persistence.zeroSkin;
		if(loadDimensions) {
			loadDimensions = false;
			// Button rectangles are relative to this group and sit 85 pixels apart (19, 104, 189),
			// each 69 pixels tall.
			groupRect = new Rect(0f,30f,71f,279f);
			buttonBGRect = new Rect(0f,0f,51f,279f);
			calcRect = new Rect(0f,19f,71f,69f);
			editRect = new Rect(0f,104f,71f,69f);
			undoRect = new Rect(0f,189f,71f,69f);
		}
		// For example, counts 3, 6 and 9 show the full panel, while 0 shows nothing at all.
		if(zeroingTarget.roundCounter % 3 == 0 && zeroingTarget.roundCounter != 0 && !persistence.paused) {
			GUI.BeginGroup(groupRect);
			GUI.DrawTexture(buttonBGRect, buttonBG);
			//Calculate code
			if(CalculateStatus == "closed" && zeroingTarget.roundCounter >= zeroingTarget.firstCalc) {
				if(GUI.Button(calcRect, "CALC", persistence.zeroSkin.GetStyle("Calculate Button"))) {
					// Clears any zoom or pan left by edit mode before results are shown.
					zeroingTarget.tOffset = new Vector3(0f,0f,0f);
					zeroingTarget.tScale = new Vector3(1f,1f,1f);
					
					// Pressing CALC while editing also leaves edit mode and runs the same
					// recalculation as pressing EDIT again.
					if(editMode) {
						// Indices roundCounter-3 to roundCounter-1 are the current group of three
						// strikes, so strikes must hold at least roundCounter entries.
						for(int i=zeroingTarget.roundCounter-3;i<zeroingTarget.roundCounter;i++) {
							zeroingTarget.strikes[i].editmode = false;
						}
						editMode = false;
	
						zeroingTarget.tOffset = new Vector3(0f,0f,0f);
						zeroingTarget.tScale = new Vector3(1f,1f,1f);
						
						if(zeroingTarget.roundCounter > zeroingTarget.firstCalc) {
							zeroingTarget.directions = zeroingTarget.getAvg(zeroingTarget.roundCounter);

							popUpInfo.directions = zeroingTarget.directions;
							// The slot is the group number after the first calculation: with
							// firstCalc 6 and a count of 12, (12-6)/3 = 2.
							sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
							popUpInfo.popUpStatus = true;
							CalculateStatus = "open";
						}
						
						else if(zeroingTarget.roundCounter == 6) {
							if(zeroingTarget.closeSet(zeroingTarget.roundCounter)) {
								zeroingTarget.firstCalc = 6;
								// The argument is always 0 here, because the count is 6.
								zeroingTarget.lockclicks(zeroingTarget.roundCounter%3);
								Vector2 one = zeroingTarget.getTriangulation(3);
								Vector2 two = zeroingTarget.getTriangulation(6);
								zeroingTarget.directions = zeroingTarget.getAvg(one,two);
								
								// showInstr is set to 2 only when the result calls for no windage
								// or front-sight change, is valid and justZeroed is set.
								if(zeroingTarget.directions.windageNum == 0 && zeroingTarget.directions.frontSightNum == 0 && zeroingTarget.directions.valid && zeroingTarget.justZeroed) {
									zeroingTarget.showInstr = 2;
								}
								
								popUpInfo.directions = zeroingTarget.directions;
								CalculateStatus = "open";
								sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
								popUpInfo.popUpStatus = true;
							}
							
							else {
								// Pushing firstCalc to 9 makes the count 6 fall below it, so CALC
								// disappears until three more rounds are fired.
								zeroingTarget.firstCalc = 9;
							}
						}
						
						else if(zeroingTarget.roundCounter == 9) {
							if(zeroingTarget.closeSet(zeroingTarget.roundCounter)) {
								Vector2 one = zeroingTarget.getTriangulation(3);
								Vector2 two = zeroingTarget.getTriangulation(6);
								Vector2 three = zeroingTarget.getTriangulation(9);
								zeroingTarget.directions = zeroingTarget.getAvg(one,two,three);
								
								if(zeroingTarget.directions.windageNum == 0 && zeroingTarget.directions.frontSightNum == 0 && zeroingTarget.directions.valid && zeroingTarget.justZeroed) {
									zeroingTarget.showInstr = 2;
								}
								
								popUpInfo.directions = zeroingTarget.directions;
								sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
								CalculateStatus = "open";
								popUpInfo.popUpStatus = true;
							}
							
							else {
								// When the nine-round set fails closeSet, directions are built
								// from the magnitudes of xavg and yavg with their direction values
								// instead.
								zeroingTarget.directions = new Directions((int)Mathf.Abs(zeroingTarget.xavg), zeroingTarget.xdir, (int)Mathf.Abs(zeroingTarget.yavg), zeroingTarget.ydir, false, false);
								popUpInfo.directions = zeroingTarget.directions;
								sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
								CalculateStatus = "open";
								popUpInfo.popUpStatus = true;
							}
						}
						
					}
					
					else {
						zeroingTarget.directions = zeroingTarget.getAvg(zeroingTarget.roundCounter);
						popUpInfo.directions = zeroingTarget.directions;
						sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
						popUpInfo.popUpStatus = true;
						CalculateStatus = "open";
					}
					
				}
			}
			
			else if (CalculateStatus == "open" && zeroingTarget.roundCounter >= zeroingTarget.firstCalc) {
				if(GUI.Button(calcRect, "CALC", persistence.zeroSkin.GetStyle("Calculate Button Active"))) {
					popUpInfo.popUpStatus = false;
					CalculateStatus = "closed";
				}
			}
			
			//Edit code
			if(!editMode) {
				if(GUI.Button(editRect, "EDIT", persistence.zeroSkin.GetStyle("Edit Button"))) {
					// Opening edit mode closes any displayed results first.
					popUpInfo.popUpStatus = false;
					CalculateStatus = "closed";
					
					float avgEditX = 0;
					float avgEditY = 0;
					int nonFlyers = 0;
					
					// Only strikes not marked as flyers contribute to the average position used
					// for zooming.
					for(int i=zeroingTarget.roundCounter-3; i<zeroingTarget.roundCounter;i++) {
						zeroingTarget.strikes[i].editmode = true;
						if(!zeroingTarget.strikes[i].flyer) {
							avgEditX += zeroingTarget.strikes[i].drawX;
							avgEditY += zeroingTarget.strikes[i].drawY;
							nonFlyers++;
						}
					}
					
					// At least two non-flyers are needed to zoom; with zero or one, the view stays
					// at normal scale with no offset.
					if(nonFlyers > 1) {
						avgEditX /= nonFlyers;
						avgEditY /= nonFlyers;
						// The offset is the screen centre minus twice the average, so doubled
						// average plus offset lands at the centre. For example, width 1280 and
						// average 500 give 640 - 1000 = -360, which is inside [-650, -200].
						avgEditX = Mathf.Clamp(-avgEditX + (Screen.width*.5f - avgEditX),-650f,-200f);
						// For example, height 720 and average 300 give 360 - 600 = -240, which is
						// clamped into [-height, 0].
						avgEditY = Mathf.Clamp(-avgEditY + (Screen.height*.5f - avgEditY),-Screen.height,0);
						zeroingTarget.tScale = new Vector3(2f,2f,1f);
					}
					
					else {
						avgEditX = 0f;
						avgEditY = 0f;
						zeroingTarget.tScale = new Vector3(1f,1f,1f);
					}
					
					zeroingTarget.tOffset = new Vector3(avgEditX,avgEditY,0f);
					
					editMode = true;
				}
			}
			else {
				// Leaving edit mode repeats the recalculation of CALC's edit-mode branch; the two
				// copies must be kept in step.
				if(GUI.Button(editRect, "EDIT", persistence.zeroSkin.GetStyle("Edit Button Active"))) {
					for(int i=zeroingTarget.roundCounter-3;i<zeroingTarget.roundCounter;i++) {
						zeroingTarget.strikes[i].editmode = false;
					}
					editMode = false;

					zeroingTarget.tOffset = new Vector3(0f,0f,0f);
					zeroingTarget.tScale = new Vector3(1f,1f,1f);
					
					if(zeroingTarget.roundCounter > zeroingTarget.firstCalc) {
						zeroingTarget.directions = zeroingTarget.getAvg(zeroingTarget.roundCounter);

						popUpInfo.directions = zeroingTarget.directions;
						sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
						popUpInfo.popUpStatus = true;
						CalculateStatus = "open";
					}
					
					else if(zeroingTarget.roundCounter == 6) {
						if(zeroingTarget.closeSet(zeroingTarget.roundCounter)) {
							zeroingTarget.firstCalc = 6;
							zeroingTarget.lockclicks(zeroingTarget.roundCounter%3);
							Vector2 one = zeroingTarget.getTriangulation(3);
							Vector2 two = zeroingTarget.getTriangulation(6);
							zeroingTarget.directions = zeroingTarget.getAvg(one,two);
							
							if(zeroingTarget.directions.windageNum == 0 && zeroingTarget.directions.frontSightNum == 0 && zeroingTarget.directions.valid && zeroingTarget.justZeroed) {
								zeroingTarget.showInstr = 2;
							}
							
							popUpInfo.directions = zeroingTarget.directions;
							CalculateStatus = "open";
							sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
							popUpInfo.popUpStatus = true;
						}
						
						else {
							zeroingTarget.firstCalc = 9;
						}
					}
					
					else if(zeroingTarget.roundCounter == 9) {
						if(zeroingTarget.closeSet(zeroingTarget.roundCounter)) {
							Vector2 one = zeroingTarget.getTriangulation(3);
							Vector2 two = zeroingTarget.getTriangulation(6);
							Vector2 three = zeroingTarget.getTriangulation(9);
							zeroingTarget.directions = zeroingTarget.getAvg(one,two,three);
							
							if(zeroingTarget.directions.windageNum == 0 && zeroingTarget.directions.frontSightNum == 0 && zeroingTarget.directions.valid && zeroingTarget.justZeroed) {
								zeroingTarget.showInstr = 2;
							}
							
							popUpInfo.directions = zeroingTarget.directions;
							sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
							CalculateStatus = "open";
							popUpInfo.popUpStatus = true;
						}
						
						else {
							zeroingTarget.directions = new Directions((int)Mathf.Abs(zeroingTarget.xavg), zeroingTarget.xdir, (int)Mathf.Abs(zeroingTarget.yavg), zeroingTarget.ydir, false, false);
							popUpInfo.directions = zeroingTarget.directions;
							sideBar.directions[(zeroingTarget.roundCounter - zeroingTarget.firstCalc)/3] = zeroingTarget.directions;
							CalculateStatus = "open";
							popUpInfo.popUpStatus = true;
						}
					}
				}
			}
			
			//Undo code
			if(!editMode) {
				if(GUI.Button(undoRect, "UNDO", persistence.zeroSkin.GetStyle("Undo Button"))) {
					undoer();
				}
			}
			
			GUI.EndGroup();
		}
		
		else if(zeroingTarget.roundCounter > 0 && zeroingTarget.roundCounter % 3 != 0 && !persistence.paused) {
			GUI.BeginGroup(groupRect);
			GUI.DrawTexture(buttonBGRect, buttonBG);
			if(GUI.Button(undoRect, "UNDO", persistence.zeroSkin.GetStyle("Undo Button"))) {
				undoer();
			}
			GUI.EndGroup();
		}
	}
	
	/// <summary>
	/// Closes any results, steps the round counter back one and resets block.
	/// </summary>
	void undoer() {
		popUpInfo.popUpStatus = false;
		CalculateStatus = "closed";
		zeroingTarget.roundCounter--;
		zeroingTarget.block = 0;
		// A remainder of 2 after decrementing means a completed group was just broken, for example
		// 6 to 5, so the session drops its last stored round.
		if(zeroingTarget.roundCounter % 3 == 2) {
			persistence.thisSession.removeRound();
		}
		
		// Clamps the counter so it never stays below zero.
		if(zeroingTarget.roundCounter < 0) {
			zeroingTarget.roundCounter = 0;
		}
	}
}
