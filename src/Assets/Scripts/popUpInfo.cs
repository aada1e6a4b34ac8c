using UnityEngine;
using System.Collections;

public class popUpInfo : MonoBehaviour {

	
	private buttonAssets buttonAssets;
	private zeroingTarget zeroingTarget;
	private dataPass persistence;
	
	//Textures
	public Texture2D backgroundTexture;								//background texture
	public Texture2D[] windageImages;								//array of windage knob images per weapon
	public Texture2D[] frontSightImages;							//array of front sight images per weapon
	public Texture2D[] windagesC;                                   //array of windage textures for clockwise turns
	public Texture2D[] windagesCC;                                  //array of textures for counterclockwise turns
	public Texture2D[] frontSightsC;                                //array of front textures for clockwise turns
	public Texture2D[] frontSightsCC;                               //array of front sight textures for counterclockwise turns
	//Object Data
	public Directions directions;		                            //directions set by zeroingTarget
	//Other variables
	string windageText;												//Directions Text
	string sightText;												//Directions Text
	bool loadDimensions;											//first run
	public bool popUpStatus;										//pop up open/closed status true open.
	
	//Rects
	Rect groupRect;													//outer group rect
	Rect bgRect;													//background rect
	Rect windageImageRect;											//rect for "windage image"
	Rect frontSightImageRect;										//rect for "front sight image"
	Rect [] windageArrowCRect;										//rect array for clockwise arrows across models
	Rect [] windageArrowCCRect;										//rect array for counterclockwise arrows across models
	Rect [] frontSightArrowCRect;									//rect array for clockwise arrows across models
	Rect [] frontSightArrowCCRect;									//rect array for counterclockwise arrows across models
	Rect windageTextRect;											//windage text def
	Rect frontSightTextRect;										//front sight text def
	Rect closeRect;													//rect for Close Button
	Rect resetRect;													//rect for Reset Button
	Rect exitRect;													//exit w/o saving
	Rect saveRect;													//exit and save
	//Methods
	
	void Start () {
		popUpStatus = false;
		buttonAssets = GameObject.Find("buttonAssets").GetComponent("buttonAssets") as buttonAssets;
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
		zeroingTarget = GameObject.Find ("zeroingTarget").GetComponent("zeroingTarget") as zeroingTarget;
		loadDimensions = true;
		windageText = "test";
		sightText = "test";
		persistence.setImageIndex(persistence.weaponSelected, persistence.attachSelected);
		
	}
	
	void OnGUI () {
		GUI.skin = persistence.zeroSkin;
		
		if (loadDimensions){
			loadDimensions = false;
			groupRect = new Rect((persistence.swidth - 573)*.5f, (persistence.sheight - 400)*.5f, 573, 400);
			bgRect = new Rect(61,0,512,399);
			windageImageRect = new Rect(88.5f, 51, 256, 256);
			frontSightImageRect = new Rect(344.5f, 51 , 256, 256);
			windageArrowCRect = new Rect[4];
			windageArrowCRect[0] = new Rect(129, 130, 128, 128); //ar15/m16
			windageArrowCRect[1] = new Rect(218, 72, 64, 64);  //m240
			windageArrowCRect[2] = new Rect(235, 67, 64, 64);  //m249
			windageArrowCRect[3] = new Rect(98, 90, 64, 128); //m4
			
			windageArrowCCRect = new Rect[4];
			windageArrowCCRect[0] = new Rect(144, 115, 128, 128);  //ar15/m16
			windageArrowCCRect[1] = new Rect(229, 72+1, 64, 64);  //m240
			windageArrowCCRect[2] = new Rect(237, 72+1, 64, 64);  //m249
			windageArrowCCRect[3] = new Rect(115, 89, 64, 128); //m4
			
			frontSightArrowCRect = new Rect[4];
			frontSightArrowCRect[0] = new Rect(394, 116, 128, 64); //ar15/m16
			frontSightArrowCRect[1] = new Rect(474, 72+1, 64, 64);  //m240
			frontSightArrowCRect[2] = new Rect(491, 66+1, 64,64);  //m249
			frontSightArrowCRect[3] = new Rect(420, 144, 64, 128); //m4
			
			frontSightArrowCCRect = new Rect[4];
			frontSightArrowCCRect[0] = new Rect(404, 96, 128, 64); //ar15/m16
			frontSightArrowCCRect[1] = new Rect(485, 72+1, 64, 64);  //m240
			frontSightArrowCCRect[2] = new Rect(493, 70+1, 64, 64);  //m249
			frontSightArrowCCRect[3] = new Rect(453, 140, 64, 128); //m4
			
			windageTextRect = new Rect(88.5f, 220, 208.5f, 110);
			frontSightTextRect = new Rect(344.5f, 220, 208.5f, 110);
			closeRect = new Rect(0, 44, 61, 44);
			resetRect = new Rect(0, 304, 61, 44);
			exitRect = new Rect(362, 345, 174, 33);
			saveRect = new Rect(112, 345, 174, 33);		
		} //end Load Dimensions
		
		if(popUpStatus && !persistence.paused){
			GUI.depth = 2;
			GUI.BeginGroup(groupRect);
			GUI.DrawTexture(bgRect, backgroundTexture);
		    if(directions.valid){
			GUI.DrawTexture(windageImageRect, windageImages[persistence.imageIndex]);
			GUI.DrawTexture(frontSightImageRect, frontSightImages[persistence.imageIndex]);
			
			if(directions.windageNum == 0){
				windageText = "Your Windage Knob is properly set.";
			} else {
				windageText = "Turn Windage Knob " + directions.windageNum + " clicks in the " + directions.windageDir + " direction.";
			}
			
			if(directions.windageDir == "counter-clockwise"){
				
				GUI.DrawTexture(windageArrowCCRect[persistence.imageIndex], windagesCC[persistence.imageIndex]);
			}
			else if (directions.windageDir == "clockwise"){
				GUI.DrawTexture(windageArrowCRect[persistence.imageIndex], windagesC[persistence.imageIndex]);
			}
			
			if(directions.frontSightDir == "counter-clockwise"){
				
				GUI.DrawTexture(frontSightArrowCCRect[persistence.imageIndex], frontSightsCC[persistence.imageIndex]);
			}
			else if (directions.frontSightDir == "clockwise"){
				GUI.DrawTexture(frontSightArrowCRect[persistence.imageIndex], frontSightsC[persistence.imageIndex]);
			}
			
			if(directions.frontSightNum == 0){
				sightText = "Your Front Sight Post is properly set.";
			} else {
				sightText =  "Turn Front Sight Post " + directions.frontSightNum + " times in the " + directions.frontSightDir + " direction.";
			}
			
			GUI.Label(windageTextRect, "" + windageText, persistence.zeroSkin.GetStyle("Directions Text"));
			GUI.Label(frontSightTextRect, "" + sightText, persistence.zeroSkin.GetStyle("Directions Text"));
		} else{
			GUI.Label(frontSightTextRect, "Your shot group creates an invalid calculation.  Please see your Weapons instructor.", persistence.zeroSkin.GetStyle("Directions Text"));
		}
			if(GUI.Button(closeRect, "", persistence.zeroSkin.GetStyle("Close Button"))) {
				buttonAssets.CalculateStatus = "closed";
				StartCoroutine(unlockclicks());
			}
			if(GUI.Button(resetRect, "RESET", persistence.zeroSkin.GetStyle("Reset Button"))){				
				zeroingTarget.resetter();
			}
			if(GUI.Button(saveRect, "", persistence.zeroSkin.GetStyle("Exit Save"))) {
				persistence.addSession();
				persistence.resetter();
			}
			if(GUI.Button(exitRect, "", persistence.zeroSkin.GetStyle("Exit No Save"))){
				persistence.resetter();
			}
			GUI.EndGroup();
		} //end popUp
	} //end OnGUI
	
	IEnumerator unlockclicks(){
		yield return new WaitForSeconds(.1f);
		popUpStatus = false;
		zeroingTarget.block = 0;
	}
}
