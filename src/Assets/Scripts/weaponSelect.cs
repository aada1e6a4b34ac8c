/*
 * Draws the setup-stage-0 weapon screen: a case with one button per rifle, a banner that names the
 * current choice, and a records button that opens a modal of saved sessions. Picking a rifle
 * writes its index into the shared persistence object. In the modal, the left scroll list shows
 * every record with the last one at the top. Picking a record sets recordIndex and the shared
 * image index, and the right panel then lists each round's windage and elevation clicks. Start
 * clears the current choice and computes every rect once.
 */
using UnityEngine;

public class weaponSelect : MonoBehaviour {

	dataPass persistence;
	GUITouchScroll scroller;
	
	//Textures
	public Texture2D background;
	public Texture2D weaponCase;
	public Texture2D recordsBG;
	public Texture2D historyBG;

	
	//Rects
	private Rect bgRect;									//background
	private Rect weaponCaseGroup;							//outer group
	private Rect weaponCaseRect;							//rect for weaponCase; anchored to bottom left.
	private Rect weaponsGroup;								//group for rifles
	private Rect bannerRect;								//banner
	private Rect bannerTextRect;							//banner text;
	private Rect [] weaponsRect;							//rect for all rifles.
	
	private Rect recordsRect;								//recordsButton rect;
	public Rect recordsGroup;								//rect for the records display;
	private Rect recordsBGRect;							//background for records
	private Rect closeRect;									//rectc for modal closebutton.
	public Rect recordsScroll;								//rect for the records scroll area
	private Rect recordsInner;								//rect for scroll inners size
	private Rect irecordBG;
	public Vector2 scrollPos;
	private string [] recordStyle;
	
	private Rect historyGroup;								//group zoom
	private Rect historyBGRect;
	private Rect windageRect;
	private Rect windageText;
	private Rect elevationRect;
	private Rect elevationText;	
	private Rect xRect;										//for when bullets miss;
	
	//Ints
	private int recordIndex;								//index of the selected record.

	//Strings
	private string [] weaponStyle;						//styles for the rifle buttons
	
	// Use this for initialization
	void Start () {
		persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
		// Looks up GUITouchScroll on this same GameObject, because its selected field gates record
		// clicks in the list.
		scroller = GetComponent("GUITouchScroll") as GUITouchScroll;
		bgRect = new Rect(0,0, persistence.swidth, persistence.sheight);
		// The group is 512 wide but centered as if it were 498 wide, and its top sits 521 pixels
		// above the bottom edge.
		weaponCaseGroup = new Rect((persistence.swidth- 498)*.5f, persistence.sheight - 521, 512, 512);
		weaponCaseRect = new Rect(0, 60, 547, 452);
		weaponsGroup = new Rect(0, 111, 512, 442);
		bannerTextRect = new Rect(22, 23 - 10, 428, 41);
		bannerRect = new Rect(22, 23 - 10, 433, 79);
		weaponsRect = new Rect[6];
		// Slot 0 stands for no weapon and gets an empty rect. The OnGUI loop starts at 1, so
		// indexes 1 to 5 must line up with weaponStyle.
		weaponsRect[0]= new Rect(0, 0, 0, 0);
		weaponsRect[1]= new Rect(16, 115, 32, 278);
		weaponsRect[2]= new Rect(48, 115, 82, 278);
		weaponsRect[3]= new Rect(135,  210, 34, 172);
		weaponsRect[4]= new Rect(169, 210, 75, 172);
		weaponsRect[5]= new Rect(326, 131, 76, 257);
		weaponStyle = new string [6];
		weaponStyle[0]= "";
		weaponStyle[1]= "M16 Select";
		weaponStyle[2]= "M16 Select";
		weaponStyle[3]= "M4 Select";
		weaponStyle[4]= "M4 Select";
		weaponStyle[5]= "SAW Select";
	
		
		//reset just in case.
		persistence.weaponSelected = 0;	
		// Clearing both choices starts the screen with nothing selected, so the banner shows
		// weaponNames[0].
		persistence.attachSelected = 0;
		
		// The records button sits 521 pixels to the right of the case group's left edge.
		recordsRect = new Rect(weaponCaseGroup.x+521, persistence.sheight - 418, 133, 233);
		recordsGroup = new Rect((persistence.swidth - 573)*.5f,(persistence.sheight - 400)*.5f,573, 400);
		recordsBGRect = new Rect(61, 0, 512, 399);  //make it fit with new dimensions.
		closeRect = new Rect(0, 44, 61, 44);
		recordsScroll = new Rect(80, 44, 227, 318);
		// The height starts at 0 and is set to 38 per record when the modal opens, which matches
		// irecordBG's 38-pixel rows.
		recordsInner = new Rect(0,0, 215,0);   //readjust for lines.
		irecordBG = new Rect(0,0,215, 38);  	//38 pixels per.
		
		historyGroup = new Rect(345, 44, 212, 318);	
		
		historyBGRect = new Rect(0,0, 211,  318);
		
		windageText = new Rect(35, 2, 170, 22.5f);
		elevationText = new Rect(35, 24.5f, 170, 22.5f);
		windageRect = new Rect(0, 1, 32, 32);
		elevationRect = new Rect(0, 23, 32, 32);
		xRect = new Rect (16, 0, 64, 45);
		
		scrollPos = Vector2.zero;
		recordIndex = 0;
		recordStyle = new string[2];
		recordStyle[0] = "Record Style 0";
		recordStyle[1] = "Record Style 1";
		
		// Clears the persistence loading flag once this screen has set itself up.
		persistence.loading = false;
		
	}
	
	void OnGUI() {
		GUI.skin = persistence.zeroSkin;
		GUI.depth = 2;
		//Selection Page
		
		if(persistence.setupStage == 0){
			GUI.DrawTexture(bgRect, background);
			GUI.BeginGroup(weaponCaseGroup);
			GUI.DrawTexture(weaponCaseRect, weaponCase);
			GUI.BeginGroup(weaponsGroup);
			for(int i=1; i< weaponsRect.Length ; i++){
				// The selected rifle is not drawn at all, so its slot in the case stays empty.
				if(persistence.weaponSelected != i){
					// While the records modal is open, the rifles are drawn as labels so they
					// can't be clicked through the modal.
					if(persistence.showRecords){
						GUI.Label(weaponsRect[i], "", persistence.zeroSkin.GetStyle(weaponStyle[i]));
					} else if(GUI.Button(weaponsRect[i], "", persistence.zeroSkin.GetStyle(weaponStyle[i]))){
						persistence.weaponSelected = i;
				}
			    }
				
			}
			GUI.EndGroup();
			GUI.EndGroup();
			
			//records Button
			if(GUI.Button(recordsRect, "", persistence.zeroSkin.GetStyle("Records Button")) && persistence.weaponSelected == 0){

				recordsInner.height = 38 * persistence.allRecords.Length;
				// A value of -1 means no record is selected, so the history panel stays empty
				// until one is picked.
				recordIndex = -1;
				persistence.showRecords = true;
			}
			
			GUI.DrawTexture (bannerRect, persistence.banner);
			GUI.Label(bannerTextRect, persistence.weaponNames[persistence.weaponSelected], persistence.zeroSkin.GetStyle("Weapon Select Banner"));
			
			
			if(persistence.showRecords){
				GUI.BeginGroup(recordsGroup);
				GUI.DrawTexture(recordsBGRect, recordsBG);
				if(GUI.Button(closeRect, "", persistence.zeroSkin.GetStyle("Close Button"))){
					persistence.showRecords = false;
				}
				
				scrollPos = GUI.BeginScrollView(recordsScroll, scrollPos, recordsInner);
					//run the scroll upside down.
					//to do that item n+0 = 38*last item number - 38*(n+1);
					//such that we have 3 items
					// [0] = 38 * 3-38*1 = 76;
					// [1] = 38 * 3-38*2 = 38;
					// [2] = 38 * 3-38*3 = 0;
				for(int i= 0; i < persistence.allRecords.Length; i++){
							// Places record i at 38*(count-i-1): with 5 records, record 0 sits at
							// y 152 and record 4 at y 0, so the last record appears first.
							GUI.BeginGroup(new Rect(0,38 * persistence.allRecords.Length - 38*(i+1), 215, 38));
							// The selected record is drawn as a label that can't be clicked. The
							// others alternate between two styles by index parity.
							if(recordIndex == i){
							      GUI.Label(irecordBG, persistence.weaponNames[persistence.allRecords[i].system] + " with " + persistence.attachNames[persistence.allRecords[i].attachment] + "\n" + persistence.allRecords[i].date, persistence.zeroSkin.GetStyle("Record Style Selected"));										
								} else if(GUI.Button(irecordBG, persistence.weaponNames[persistence.allRecords[i].system] + " with " + persistence.attachNames[persistence.allRecords[i].attachment] + "\n" + persistence.allRecords[i].date , persistence.zeroSkin.GetStyle(recordStyle[i%2]))){
									// A click selects the record only while the scroller's
									// selected field equals 1.
									if(scroller.selected == 1){
									recordIndex = i;
									// Updates the shared image index so the history panel icons
									// match this record's system and attachment.
									persistence.setImageIndex(persistence.allRecords[i].system, persistence.allRecords[i].attachment);
									}
								}
							GUI.EndGroup();
				}
				GUI.EndScrollView();
				
				GUI.BeginGroup(historyGroup);
				GUI.DrawTexture(historyBGRect, historyBG);
				
				if(recordIndex > -1){
					// Loops over the record's rounds count and indexes windage, elevation and
					// valid by round, so each of those arrays needs at least that many entries.
					for(int i=0; i< persistence.allRecords[recordIndex].rounds; i++){
						string w = "";
						string e = "";
						// Each round gets a row 45 pixels below the previous one, so round 3
						// starts at y 135.
						GUI.BeginGroup(new Rect(0, 45 * i, 212, 115));						//begin "round number" group;
						GUI.DrawTexture(windageRect, persistence.windageIcon[persistence.imageIndex]);			//Windage Icon;
						GUI.DrawTexture(elevationRect, persistence.elevationIcon[persistence.imageIndex]);		//Elevation Icon;
						// Negative windage reads as clockwise and positive as counter-clockwise.
						// Zero leaves the direction word empty.
						if(persistence.allRecords[recordIndex].windage[i] < 0){
							w = "clockwise";
						}
						else if(persistence.allRecords[recordIndex].windage[i] > 0){
								w= "counter-clockwise";
						}
						
						
						// Elevation uses the opposite mapping: negative is counter-clockwise and
						// positive is clockwise.
						if(persistence.allRecords[recordIndex].elevation[i] < 0){
							e = "counter-clockwise";
						}
						else if(persistence.allRecords[recordIndex].elevation[i] > 0){
							e = "clockwise";
						}
						// An invalid round shows only an X. A valid one shows absolute click
						// counts, so a windage of -3 becomes "3 clicks clockwise".
						if(!persistence.allRecords[recordIndex].valid[i]){
							GUI.Label(xRect, "X", persistence.zeroSkin.GetStyle("X Text"));
						}
						else {
							GUI.Label(windageText, Mathf.Abs(persistence.allRecords[recordIndex].windage[i]).ToString() + " clicks " + w, persistence.zeroSkin.GetStyle("Records Text"));
							GUI.Label(elevationText, Mathf.Abs(persistence.allRecords[recordIndex].elevation[i]).ToString() + " clicks " + e, persistence.zeroSkin.GetStyle("Records Text"));
						}
						GUI.EndGroup();														//end "round number " group;
					}		
				}
						
				// Closes the history group, then the records modal group opened at the start of
				// this block.
				GUI.EndGroup();
				GUI.EndGroup();
			}
		}
	}
}
