/*
 * Keeps the zeroing app's shared state alive across scenes: weapon and attachment choices, pause
 * and loading flags, UI textures and the saved session history. Start fills the default tables,
 * then calls fileCheck to set filePath before getFiles reads and parses History.xml into
 * allRecords. Update waits for filesRead before it measures the screen and opens weapon selection,
 * and it also routes the Escape key back through the menus.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

public class dataPass : MonoBehaviour {

	/* Public UI vars */
	public Texture2D banner;

	public Texture2D[] windageIcon;
	public Texture2D[] elevationIcon;
	public Texture2D clockwise;
	public Texture2D cclockwise;
	//Splash and loadingBar textures for the loading screen animation
	public Texture2D splash;
	public Texture2D[] loadingBar;

	public GUISkin zeroSkin;
	
	/* Public program vars */
	public bool paused;
	public int setupStage;
	
	/* Program vars */
	bool loadDimensions;//Setting up dimensions.
	public float swidth; //Screen width.
	public float sheight; //Screen height.
	/// <summary>
	/// Index into weaponNames, where 0 is the "Weapon Select" entry, so Escape treats any value
	/// above 0 as a choice still to be cleared.
	/// </summary>
	public int weaponSelected; //Which weapon is currently selected for zeroing.
	public int attachSelected; //Which attachment is currently select.
		
	/* Weapon and attachment choosing vars */
	public string[] weaponNames;
	public string[] attachNames;
	
	/* Where is there an option for which attachment */
	public bool[] ACOGUse;
	public bool[] CQCUse;
	public bool showAttachConfirm;
	public bool showLeftRight;

	//Set the image index for the instructions image
	public int imageIndex;
	
	//Set either clock wise or counter clockwise
	public int leftRight;

	//Show the record
	public bool showRecords;

	//loading and async are used to show which level is loading
	public bool loading;
	//Stuff we need for persistence
	public Session thisSession;
	private XMLParser parser;
	private string filePath;
	public Session[] allRecords;
	private bool filesRead = false;
	AsyncOperation async;
	
	void Start () {
		DontDestroyOnLoad(this);
		swidth = 800f;
		sheight = 480f;
		paused = false;
		setupStage = 0;
		
		weaponNames = new string[6] {"Weapon Select", "M16", "M16", "M4","M4", "M249 SAW"};
		attachNames = new string[3] {"Iron Sights","ACOG","CQC"};
		
		// Parallel to weaponNames by index: every entry except the placeholder and the M249 SAW
		// offers both sights.
		ACOGUse = new bool[6] {false, true, true, true, true, false};
		CQCUse = new bool[6] {false, true, true, true, true, false};
		
		loadDimensions = true;
		leftRight = 0;
		
		filesRead = false;
		
		//Set this to false until we are actually loading a level
		loading = false;
		
		fileCheck ();
		StartCoroutine(getFiles());
	}

	void Update () {
		 // Runs once, after the history is parsed; clearing loadDimensions stops the scene from
		 // loading again on the next frame.
		 if(loadDimensions && filesRead) {
			loadDimensions = false;
			swidth = Screen.width;
			sheight = Screen.height;
			Application.LoadLevel("weaponSelect");
		 }
		 
		 if (Input.GetKeyUp(KeyCode.Escape)) {
		 	// In the target scene the first Escape pauses, and a second one while paused resets to
		 	// weapon selection.
		 	if(Application.loadedLevelName == "M16ZeroTarget") {
				if(paused) {
					resetter();
				}
				else {
					paused = true;
				}
			}
			else if(setupStage == 1) {
				if(showLeftRight) {
					showLeftRight = false;
					attachSelected = 0;
				}
				else if(showAttachConfirm) {
					showAttachConfirm = false;
					attachSelected = 0;
				}
				else {
					setupStage = 0;
					attachSelected = 0;
					weaponSelected = 0;
				}
			}
			else if (showRecords) {
				showRecords = false;
			}
			else if(weaponSelected > 0) {
				weaponSelected = 0;
			}
			else {
				Application.Quit();
			}
		 }
	}
	
	void fileCheck() {
		
		//Load stuff and save stuff
		DirectoryInfo sdCard = new DirectoryInfo("/sdcard");
		// Uses the SD card folder when the card exists, creating the parent and Zero folders as
		// needed, and otherwise falls back to the persistent data path. A missing History.xml is
		// created with one space line so that later reads and appends find a file.
		if(sdCard.Exists) {
			DirectoryInfo headDirectory = new DirectoryInfo("/sdcard/ELMENEX");
			if(headDirectory.Exists) {
				DirectoryInfo directory = new DirectoryInfo("/sdcard/ELMENEX/Zero");
				if(!directory.Exists) {
					Directory.CreateDirectory("/sdcard/ELMENEX/Zero"); 
				}
			}
			else {
				Directory.CreateDirectory("/sdcard/ELMENEX"); 
				Directory.CreateDirectory("/sdcard/ELMENEX/Zero"); 
			}
			
			FileInfo file = new FileInfo("/sdcard/ELMENEX/Zero/History.xml");
			if (!file.Exists) {
				StreamWriter sw =  File.CreateText("/sdcard/ELMENEX/Zero/History.xml");
				sw.WriteLine(" ");
				sw.Close();
			}
			filePath = "/sdcard/ELMENEX/Zero/";
		}
		
		
		else {
			FileInfo file = new FileInfo(Application.persistentDataPath + "/History.xml");
			if (!file.Exists) {
				StreamWriter sw =  File.CreateText(Application.persistentDataPath + "/History.xml");
				sw.WriteLine(" ");
				sw.Close();
			}
			filePath = Application.persistentDataPath + "/";
		}
	}
	
	IEnumerator getFiles() {
		WWW xmlFile = new WWW("file://"+filePath+"History.xml");
		yield return xmlFile;
		
		parser = new XMLParser();
		allRecords = parser.ParseString(xmlFile.text);
		
		filesRead = true;
	}
	void OnApplicationPause() {
		if(Application.loadedLevelName == "M16ZeroTarget") {
			paused = true;
		}
	}
	
	public void setImageIndex(int weapon, int attach) {
		// Weapons below index 5 map attachments 0, 1 and 2 to the same image index, so weapon 3
		// with attachment 2 gives 2. Weapon 5 uses image 3 whatever the attachment, and other
		// values leave imageIndex unchanged.
		if(weapon<5) {
			if(attach == 0) {
				imageIndex = 0;
			}
			else if(attach == 1) {
				imageIndex = 1;
			}
			else if(attach == 2) {
				imageIndex = 2;
			}
		}
		else if(weapon == 5) {
			imageIndex = 3;
		}
	}
	
	public void addSession() {
		// Grows allRecords by one through copying into a new array, with thisSession in the last
		// slot.
		Session[] tempRecords = allRecords;
		allRecords = new Session[tempRecords.Length+1];
		for (int i=0; i<tempRecords.Length; i++) {
			allRecords[i] = tempRecords[i];
		}
		allRecords[allRecords.Length-1] = thisSession;
		
		int thisOne = allRecords.Length-1;
		// Appends the session as XML elements. thisSession's windage, elevation and valid arrays
		// need at least rounds entries; rounds 3 writes three round blocks from indexes 0 to 2.
		StreamWriter sw = File.AppendText(filePath+"History.xml");
		sw.WriteLine ("<session>");
		sw.WriteLine ("<date>" + allRecords[thisOne].date + "</date>");
		sw.WriteLine ("<system>" + allRecords[thisOne].system + "</system>");
		sw.WriteLine ("<attachment>" + allRecords[thisOne].attachment + "</attachment>");
		sw.WriteLine ("<rounds>" + allRecords[thisOne].rounds + "</rounds>");
		
		for (int i=0; i<allRecords[thisOne].rounds; i++) {
			sw.WriteLine ("<round>");
			sw.WriteLine ("<windage>" + allRecords[thisOne].windage[i] + "</windage>");
			sw.WriteLine ("<elevation>" + allRecords[thisOne].elevation[i] + "</elevation>");
			
			if(allRecords[thisOne].valid[i]) {
				sw.WriteLine ("<valid>1</valid>");
			}
			else {
				sw.WriteLine ("<valid>0</valid>");
			}
			sw.WriteLine ("</round>");
		}
		
		sw.WriteLine ("</session>");
		sw.Close();
	}

	public void resetter () {
		showAttachConfirm = false;
		setupStage = 0;
		weaponSelected = 0;
		attachSelected = 0;
		paused = false;
		showLeftRight = false;
		//Show the loading bar
		loading = true;
		StartCoroutine(levelLoader("weaponSelect"));
	}
	//Loads the level asynchronously so a loading screen is shown meanwhile
	public IEnumerator levelLoader(string level) {
		// Yielding on the AsyncOperation resumes the coroutine once the scene is ready, while the
		// loading screen keeps drawing.
		async = Application.LoadLevelAsync(level);
		yield return async;
	}
}
