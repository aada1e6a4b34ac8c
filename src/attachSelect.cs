/*
 * Draws the attachment-selection workshop while setupStage is 1: the selected weapon in its
 * holder, a button for each attachment, and a banner naming the current weapon and attachment.
 * Picking an attachment or pressing Confirm sets flags that attachPopUp reads to open its dialog.
 * Back returns to stage 0 and clears the weapon.
 */
using UnityEngine;

public class attachSelect : MonoBehaviour {

	private dataPass persistence;
	
	public Texture2D background, workshop, holderFront, holderBack, scopeHolder;
	public Texture2D[] weapons;
	
	private Rect bgRect, workshopGroup, workshopBGRect, holderFrontRect, bannerRect, bannerTextRect, confirmRect,
				scopeHolderRect, backRect;
	private Rect[] holderBackRect, attachGroup, scopeGroup, scopeRect;
	/// <summary>
	/// This field is public, but Start replaces its contents, so any values assigned before Start
	/// are lost.
	/// </summary>
	public Rect[] weaponRect;

	// Use this for initialization
	void Start () {
	persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
	
	bgRect = new Rect(0,0,persistence.swidth, persistence.sheight);
	
	bannerTextRect = new Rect(22,13,428,41);
	bannerRect = new Rect(22,13,433,79);
	
	// The workshop is centred horizontally and anchored to the bottom edge, 512 pixels tall.
	workshopGroup = new Rect((persistence.swidth - 798)*0.5f,persistence.sheight - 512,798,512);
	workshopBGRect = new Rect(14,38,784,474);
	holderFrontRect = new Rect(46,303,354,115);
		holderBackRect = new Rect[]{new Rect(), 
						 		   new Rect(192,305,166,104),
						 		   new Rect(192,305,166,104), 
							 	   new Rect(127,305,166,104),
						 		   new Rect(127,305,166,104),
						 		   new Rect(187,305,166,104)};
		weaponRect = new Rect[]{new Rect(), 
						 		new Rect(0,272,459,131),
						 		new Rect(0,272,459,131), 
							 	new Rect(57,281,289,115),
						 		new Rect(57,281,289,115),
						 		new Rect(4,255,440,124)};
	scopeGroup = new Rect[]{new Rect(), 
							new Rect(224,111,128,96),
							new Rect(357,188,128,96)};
	scopeHolderRect = new Rect(16,64,64,32);
	scopeRect = new Rect[]{new Rect(),
							new Rect(19,31,90,53),
							new Rect(1,26,84,61)};
							
	// Both buttons sit 114 pixels above the bottom inside a centred 800-wide band; swidth 1024
	// gives Back x = 162 and Confirm x = 630.
	backRect = new Rect(50 + (persistence.swidth - 800)*0.5f, persistence.sheight - 114, 232, 92);
	confirmRect = new Rect(persistence.swidth - 282 - (persistence.swidth - 800)*0.5f,persistence.sheight - 114,232,92);
							
	}
	
	void OnGUI () {
	// Depth 2 keeps this screen beneath attachPopUp's depth-1 dialogs.
	GUI.depth = 2;

		if(persistence.setupStage == 1)
		{
			GUI.DrawTexture(bgRect, background);
			
			GUI.BeginGroup(workshopGroup);
			GUI.DrawTexture(workshopBGRect, workshop);
						
			// The weapon is drawn first so both holder textures overlap it.
			GUI.DrawTexture(weaponRect[persistence.weaponSelected],weapons[persistence.weaponSelected]); 
			GUI.DrawTexture(holderFrontRect,holderFront);
			GUI.DrawTexture(holderBackRect[persistence.weaponSelected],holderBack);
			
						
			// The loop starts at 1 to skip the placeholder; the attachment already selected gets
			// no button, only its holder texture.
			for(int i = 1; i < scopeGroup.Length; i++)
			{
				GUI.BeginGroup(scopeGroup[i]);
				if(i != persistence.attachSelected)
				{
					// Unavailable attachments are drawn as a label styled with the name plus "
					// IA", so they cannot be clicked; skin style names must match attachNames.
					if((persistence.attachNames[i] == "ACOG" && !persistence.ACOGUse[persistence.weaponSelected]) ||
					  (persistence.attachNames[i] == "CQC" && !persistence.CQCUse[persistence.weaponSelected]))
					{
						GUI.Label(scopeRect[i],"", persistence.zeroSkin.GetStyle(persistence.attachNames[i] + " IA"));
					}
					else if(GUI.Button(scopeRect[i],"", persistence.zeroSkin.GetStyle(persistence.attachNames[i])))
					{
						persistence.attachSelected = i;
						persistence.showAttachConfirm = true;
					}
				}
				GUI.DrawTexture(scopeHolderRect, scopeHolder);
				GUI.EndGroup();
			}
		     
			GUI.EndGroup();
			
			// Back and Confirm are hidden while an attachment is chosen or a dialog is open, so
			// clicks cannot reach this screen behind the dialog.
			if(persistence.attachSelected == 0 && !persistence.showAttachConfirm && !persistence.showLeftRight)
			{
				if(GUI.Button(backRect, "Back", persistence.zeroSkin.GetStyle("Choice Back")))	
				{
					persistence.setupStage = 0;
					persistence.weaponSelected = 0;
				}
				if(GUI.Button(confirmRect, "Confirm", persistence.zeroSkin.GetStyle("Choice Confirm")))	
				{				
					persistence.showAttachConfirm = true;
				}
			}
					
			GUI.DrawTexture(bannerRect, persistence.banner);
			GUI.Label(bannerTextRect,persistence.weaponNames[persistence.weaponSelected] + " with " + persistence.attachNames[persistence.attachSelected], persistence.zeroSkin.GetStyle("Weapon Select Banner"));
		}
	}
}
