/*
 * Draws the dialogs that follow an attachment choice, driven by flags on the shared dataPass
 * object. When showAttachConfirm is set, it asks the user to confirm the selected weapon and
 * attachment. If that weapon cannot take the attachment, it shows a not-implemented panel instead.
 * Confirming weapon 5 switches to a left/right side question; other weapons start loading the
 * M16ZeroTarget scene. Cancel and Back reset attachSelected to 0 and clear the flags, which lets
 * attachSelect show its own Back and Confirm buttons again.
 */
using UnityEngine;

public class attachPopUp : MonoBehaviour {

	private dataPass persistence;
	
	public Texture2D attachBG;
	public Texture2D[] weapons, attachments;
	public Texture2D notImp, silhouette;
	
	private Rect attachGroup, bgRect, confirmRectLabel, confirmRect, cancelRect, middleRect;
	private Rect[] weaponRects, attachRects;
	private Rect notImpRect, notImpBack;
	private Rect silhouetteRect;
	
	
	// Use this for initialization
	void Start () {
	// Start must find the object named persistence before OnGUI runs, because every rect below is
	// derived from its swidth and sheight.
	persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;
	
	// Centres the 584 by 371 dialog; for example, swidth 1024 gives x = (1024 - 584) * 0.5 = 220.
	attachGroup = new Rect((persistence.swidth - 584)*0.5f, (persistence.sheight - 371)*0.5f, 584, 371);
	bgRect = new Rect(0,0,584,371);
	confirmRectLabel = new Rect(0,260,584,30);
	confirmRect = new Rect(390,295,128,69);
	cancelRect = new Rect(56,295,128,69);
	middleRect = new Rect(223,295,128,69);
	// Index 0 is an empty placeholder, so weaponSelected and attachSelected can index these arrays
	// directly, with 0 meaning no weapon or iron sights.
	weaponRects = new Rect[]{new Rect(),
							 new Rect(62,64,459,131),	
							 new Rect(62,64,459,131),
							 new Rect(147,71,289,115),
							 new Rect(147,71,289,115),
							 new Rect(72,67,440,124)}; 
	attachRects = new Rect[]{new Rect(),
							new Rect(85,18,415,235),
							new Rect(120,18,336,235)};
	notImpRect = new Rect((persistence.swidth - 702)*0.5f, (persistence.sheight - 122)*0.5f, 1024, 128);
	notImpBack = new Rect(persistence.swidth - 282 - (persistence.swidth - 800)*0.5f,persistence.sheight - 114,232,118);
	
	// Both dialogs start hidden each time this scene starts.
	persistence.showAttachConfirm = false;
	persistence.showLeftRight = false;
	
	silhouetteRect = new Rect(194,19,194,235);
	}

	void OnGUI(){
	// Depth 1 draws this dialog above attachSelect's depth-2 screen.
	GUI.depth = 1;
		
		if(persistence.showAttachConfirm)	
		{
			// Iron sights (0) are always allowed; ACOG (1) and CQC (2) need the weapon's flag in
			// ACOGUse or CQCUse, otherwise the not-implemented panel is shown.
			if(persistence.attachSelected == 0 ||
			  (persistence.attachSelected == 1 && persistence.ACOGUse[persistence.weaponSelected]) ||
			  (persistence.attachSelected == 2 && persistence.CQCUse[persistence.weaponSelected]))
			{
				GUI.BeginGroup(attachGroup);
				
				GUI.DrawTexture(bgRect,attachBG);
				
				if(persistence.attachSelected == 0)
				{
					GUI.DrawTexture(weaponRects[persistence.weaponSelected],weapons[persistence.weaponSelected]);
					GUI.Label(confirmRectLabel, "Zero with Iron Sights?", persistence.zeroSkin.GetStyle("Choice Confirm Label"));
				}
				else
				{
					GUI.DrawTexture(attachRects[persistence.attachSelected],attachments[persistence.attachSelected]);
					GUI.Label(confirmRectLabel, "Zero with " + persistence.attachNames[persistence.attachSelected] + " attached?", persistence.zeroSkin.GetStyle("Choice Confirm Label"));
				}	
				
				if(GUI.Button(confirmRect,"Confirm", persistence.zeroSkin.GetStyle("Attach Button")))
				{
					// Weapon 5 needs a side choice before loading, so the confirm dialog hands
					// over to the left/right dialog.
					if(persistence.weaponSelected == 5)
					{
					persistence.showAttachConfirm = false;
					persistence.showLeftRight = true;
					}
					else
					{
					persistence.loading = true;
					StartCoroutine(persistence.levelLoader("M16ZeroTarget"));
					}
				}
				if(GUI.Button(cancelRect,"Cancel", persistence.zeroSkin.GetStyle("Attach Button")))
				{
					persistence.attachSelected = 0;
					persistence.showAttachConfirm = false;
				}
				
				GUI.EndGroup();
			}
			else //not implemented
			{
				GUI.DrawTexture(notImpRect, notImp);
				
				if(GUI.Button(notImpBack ,"Back", persistence.zeroSkin.GetStyle("Choice Back")))	
				{
					persistence.attachSelected = 0;
					persistence.showAttachConfirm = false;
				}
			}
		}
		else if(persistence.showLeftRight)
		{
			GUI.BeginGroup(attachGroup);
				
			GUI.DrawTexture(bgRect,attachBG);
			GUI.DrawTexture(silhouetteRect,silhouette);
			
			GUI.Label(confirmRectLabel, "Which side are you zeroing with?", persistence.zeroSkin.GetStyle("Choice Confirm Label"));
			
			if(GUI.Button(cancelRect,"Left", persistence.zeroSkin.GetStyle("Attach Button")))
			{
				// leftRight records the side, 0 for left and 1 for right, before the target scene
				// loads.
				persistence.leftRight = 0;
				persistence.loading = true;
				StartCoroutine(persistence.levelLoader("M16ZeroTarget"));
			}
			if(GUI.Button(middleRect,"Right", persistence.zeroSkin.GetStyle("Attach Button")))
			{
				persistence.leftRight = 1;
				persistence.loading = true;
				StartCoroutine(persistence.levelLoader("M16ZeroTarget"));
			}
			if(GUI.Button(confirmRect,"Cancel", persistence.zeroSkin.GetStyle("Attach Button")))
			{
				persistence.attachSelected = 0;
				persistence.showLeftRight = false;
			}
				
			GUI.EndGroup();
		}
	}
}
