/*
 * Draws a zeroing target with immediate-mode GUI, records up to 24 tapped or clicked bullet
 * strikes in groups of three, and turns each group's average offset from the target center into
 * whole windage and elevation click counts with a turn direction. Update reads input and maps
 * screen points back through the pan and zoom values before placeNewBullet stores a strike. Touch
 * input runs a small state machine for tap, one-finger pan and two-finger pinch; mouse input
 * handles click, drag and scroll wheel. OnGUI applies the same offset and scale as GUI.matrix, so
 * strikes drawn in target coordinates line up with where they were placed. When a group completes,
 * flyerCheck marks outliers, and getAvg, getTriangulation and closeSet work out the correction,
 * which is handed to popUpInfo, sideBar and persistence.thisSession. The block flag, set and
 * cleared by the lockclicks and unlockclicks coroutines, decides whether a new shot may be placed.
 */
using UnityEngine;
using System.Collections;

public class zeroingTarget : MonoBehaviour {

    /// <summary>
    /// drawTarget indexes this by persistence.weaponSelected and stretches the chosen image over
    /// the whole screen.
    /// </summary>
    public Texture2D[] ZeroTargetTexture;
    /// <summary>
    /// Background of the instruction panel while showInstr is 1; fadebg2 is used instead while
    /// showInstr is 2.
    /// </summary>
    public Texture2D fadebg;
    public Texture2D fadebg2;

    /// <summary>
    /// Both arrays are indexed by persistence.imageIndex and are drawn only when that index is
    /// below 3.
    /// </summary>
    public Texture2D[] startRearElevation;
    public Texture2D[] endRearElevation;

    /// <summary>
    /// drawTutorial indexes this array and tutorialRect with the same tutorialCnt, so both must
    /// keep the same length; OnGUI builds 9 rects.
    /// </summary>
    public Texture2D[] tutorial = new Texture2D[9];
    /// <summary>
    /// tutorialBack fills the screen behind a tutorial page; the IA textures are drawn in place of
    /// the back button on the first page and the forward button on the last.
    /// </summary>
    public Texture2D tutorialBack;
    public Texture2D tutorialBackIA;
    public Texture2D tutorialForwardIA;
    public Texture2D tutorialBase;

    /// <summary>
    /// Holds the most recent result; the final else branch of placeNewBullet reports it as it
    /// stands after getAvg runs for the new group.
    /// </summary>
    public Directions directions;

    /// <summary>
    /// Set in Start by finding scene objects by name, so those objects must exist when this
    /// component starts.
    /// </summary>
    private sideBar sideBar;
    private popUpInfo popUpInfo;
    private buttonAssets buttonAssets;
    private dataPass persistence;

    /// <summary>
    /// True until the first OnGUI call, which then lays out every rect once from persistence.swidth
    /// and sheight; later screen size changes are not picked up.
    /// </summary>
    private bool loadDimensions;
    /// <summary>
    /// Set to 20% and 80% of swidth; a shot whose unscaled x lies outside this band is not placed.
    /// </summary>
    private float xLeftBound;
    private float xRightBound;
    /// <summary>
    /// Instruction panel of 573 by 400 centered on screen; the panel rects below are relative to it
    /// because they are drawn inside GUI.BeginGroup.
    /// </summary>
    public Rect groupRect;
    public Rect bgRect;
    private Rect closeRect;
    private Rect instructionTextRect;
    public Rect instructionFullTextRect;
    private Rect instructionImageRect;
    private Rect tutorialButtonRect;

    /// <summary>
    /// Rects from tutorialBaseRect to tutorialRect are relative to tutorialPageRect; the button and
    /// background rects after them are in screen coordinates.
    /// </summary>
    private Rect tutorialPageRect;
    private Rect tutorialBaseRect;
    private Rect[] tutorialRect;
    private Rect tutorialBGRect;
    private Rect tutorialBackRect;
    private Rect tutorialForwardRect;
    private Rect tutorialBackIARect;
    private Rect tutorialForwardIARect;
    private Rect tutorialCloseRect;

    /// <summary>
    /// resetRect sits inside the instruction group, while exitRect is in screen coordinates at the
    /// bottom-left corner.
    /// </summary>
    private Rect resetRect;
    public Rect exitRect2;
    public Rect saveRect;
    private Rect exitRect;

    /// <summary>
    /// Screen center, the point from which every strike offset is measured.
    /// </summary>
    private float xorig;
    private float yorig;
    /// <summary>
    /// Two alternative x centers 4.5 grid cells left and right of center, chosen by
    /// persistence.leftRight when imageIndex is 3; yorigSAW is 4.5 cells below center.
    /// </summary>
    private float[] xorigSAW;
    private float yorigSAW;
 
    /// <summary>
    /// Size of one target grid cell for each weapon, indexed by persistence.weaponSelected; entry 0
    /// is set to 0 and entries 1 to 5 are fractions of the screen size.
    /// </summary>
    private float[] gridw;
    private float[] gridh;

    /// <summary>
    /// Last signed click counts worked out by getAvg; the sign picks xdir and ydir, and the
    /// roundCounter 9 fallback in placeNewBullet reuses these values.
    /// </summary>
    public float xavg;
    public float yavg;
    public string xdir;
    public string ydir;

    /// <summary>
    /// Used only on the mouse path: once the pointer has moved more than 10 pixels from
    /// mouseDownPos, isSwiping turns the press into a pan and the release no longer places a shot.
    /// </summary>
    private Vector2 mouseDownPos;
    private bool isSwiping;
    /// <summary>
    /// Count of strikes placed so far (0 to 24) and also the index of the next free slot in
    /// strikes; each multiple of 3 closes a group.
    /// </summary>
    public int roundCounter;

    /// <summary>
    /// 1 stops placeNewBullet from being reached, 0 allows it.
    /// </summary>
    public int block;
    /// <summary>
    /// 0 hides the panel, 1 shows the start panel, 2 the finish panel; Update handles target input
    /// only while this is 0.
    /// </summary>
    public int showInstr;
    /// <summary>
    /// -1 means the tutorial is closed; otherwise it is the page being shown.
    /// </summary>
    public int tutorialCnt;
    string[] instructions;

    /// <summary>
    /// Stays true until the finish panel is closed; only while it is true does a zero correction
    /// bring up the finish panel.
    /// </summary>
    public bool justZeroed;
    /// <summary>
    /// Round count up to which the special comparison of the first groups runs: 9 by default, 6
    /// when the first two groups agree. (roundCounter - firstCalc) / 3 picks the sideBar slot.
    /// </summary>
    public int firstCalc;

    /// <summary>
    /// Pan and zoom applied to everything drawn and undone for input. The scale is kept between 1
    /// and 3 and the offset within [-size * (scale - 1), 0], so the zoomed target always covers the
    /// screen.
    /// </summary>
    public Vector3 tOffset;
    private Quaternion tRotation;
    public Vector3 tScale;
    private Matrix4x4 tMatrix;

    /// <summary>
    /// 24 strike slots and 8 group slots, one group per three strikes.
    /// </summary>
    public Bullet[] strikes;
    public ShotGroup[] shotGroups;

    /// <summary>
    /// Per-weapon factors used by getAvg when imageIndex is 1 or 2, indexed by weaponSelected;
    /// entries 0 and 5 are 0.
    /// </summary>
    public float[] acogMultiplier;
    public float[] cqcMultiplier;
    

    //  ATTEMPT AT EVEN BETTER ZZOOMING AND PANNING:
    private float minimumTimeUntilMove;
    /// <summary>
    /// minimumDistance is how many pixels a single finger must move on either axis before it pans;
    /// zoomEpsilon is how many pixels the finger spread must change before a pinch zooms.
    /// </summary>
    private float minimumDistance;
    private float zoomEpsilon;
    /// <summary>
    /// fingerDown holds the ids of the two tracked fingers, with -1 meaning none,
    /// fingerDownPosition their screen positions at touch-down, and fingerDownFrame the frame when
    /// each was captured.
    /// </summary>
    ControlState state;
    int[] fingerDown;
    Vector2[] fingerDownPosition;
    int[] fingerDownFrame;
    /// <summary>
    /// Time of the first touch; a still finger plots a shot once minimumTimeUntilMove has passed
    /// after it.
    /// </summary>
    float firstTouchTime;
    /// <summary>
    /// Scale and offset at the start of a gesture; pinch and drag are worked out relative to these
    /// each frame instead of adding up frame by frame.
    /// </summary>
    float tScaleOrig;
    Vector3 tOffsetOrig;
    /// <summary>
    /// Midpoint of the two starting finger positions in unscaled target coordinates; the zoom keeps
    /// this point at screen center.
    /// </summary>
    float xcenter, ycenter;

    /// <summary>
    /// Once a tap plots a shot the state stays PlottingShot, which no branch handles, until every
    /// finger lifts and ResetControlState runs. drawStrikes sets EditingBullet while a bullet is
    /// being dragged.
    /// </summary>
    private enum ControlState {
        WaitingForFirstTouch,
        WaitingForSecondTouch,
        PlottingShot,
        WaitingForMovement,
        SlidingCamera,
        ZoomingCamera,
        RotatingCamera,
        WaitingForNoFingers,
        EditingBullet,
	}


    /// <summary>
    /// Sets up a new zeroing run: counters, empty strike and group arrays, links to the other scene
    /// components, instruction texts, identity view and a new session stamped with the current
    /// time. block starts at 1, so no shot can be placed until the start panel is closed and
    /// unlockclicks clears it.
    /// </summary>
    void Start() {
        isSwiping = false;
        loadDimensions = true;
        firstCalc = 9;
        showInstr = 1;
        justZeroed = true;
        roundCounter = 0;
        block = 1;
        strikes = new Bullet[24];
        shotGroups = new ShotGroup[8];
        sideBar = GameObject.Find("sideBar").GetComponent("sideBar") as sideBar;
        popUpInfo = GameObject.Find("popUpInfo").GetComponent("popUpInfo") as popUpInfo;
        buttonAssets = GameObject.Find("buttonAssets").GetComponent("buttonAssets") as buttonAssets;
        persistence = GameObject.Find("persistence").GetComponent("dataPass") as dataPass;

        // drawInstr picks entry showInstr - 1 for imageIndex 0, entry 2 for the finish panel of
        // other indexes, and entry 3 for the imageIndex 3 start panel, so the order matters.
        instructions = new string[4];
        instructions[0] = "To begin zeroing your weapon, set your rear elevation knob to 1 click counter-clockwise past 8/3.";
        instructions[1] = "You have zeroed your weapon.  Set your rear elevation knob back to 8/3.";
        instructions[2] = "You have zeroed your weapon.";
        instructions[3] = "To mechanically zero your m249 SAW:\n- Set the rear elevation knob to 700 meters.\n- Rotate the rear peep sight fully clockwise, and then five clicks counter-clockwise.\n- Rotate the windage knob fully clockwise, and then 12 clicks counter-clockwise.";

        // Identity view: no rotation, no pan, scale 1.
        tRotation = Quaternion.Euler(0, 0, 0);
        tOffset = new Vector3(0, 0, 0);
        tScale = new Vector3(1, 1, 1);
        tutorialCnt = -1;

        minimumTimeUntilMove = 0.25f;
        minimumDistance = 25;
        zoomEpsilon = 10.0f;
		// These arrays must exist before ResetControlState writes fingerDown.
		fingerDown = new int[2];
		fingerDownPosition = new Vector2[2];
		fingerDownFrame = new int[2];
		ResetControlState();

        // Indexed by weaponSelected like gridw.
        acogMultiplier = new float[6] { 0, 0.378f, 0.378f, 0.5118f, 0.5118f, 0 };
        cqcMultiplier = new float[6] { 0, 9.6f, 9.6f, 13.0f, 13.0f, 0 };

        // The session carries the weapon and attachment chosen before this screen opened.
        persistence.loading = false;
        persistence.thisSession = new Session(System.DateTime.Now.ToString("MM/dd/yyyy HH:mm"), persistence.weaponSelected, persistence.attachSelected);
    }

    /// <summary>
    /// Draw order sets stacking: target, strikes, instruction panel, tutorial, then the quit
    /// button, each drawn over the previous ones.
    /// </summary>
    void OnGUI() {
        GUI.skin = persistence.zeroSkin;
        GUI.depth = 3;

        // Runs once. Example for a 1024 by 768 screen: groupRect is at (225.5, 184), since (1024 -
        // 573) / 2 = 225.5 and (768 - 400) / 2 = 184.
        if (loadDimensions) {
            loadDimensions = false;
            groupRect = new Rect((persistence.swidth - 573) * 0.5f, (persistence.sheight - 400) * 0.5f, 573, 400);
            bgRect = new Rect(61, 0, 512, 399);
            closeRect = new Rect(0, 46, 61, 44);
            instructionTextRect = new Rect(339.5f, 250, 208.5f, 125);
            instructionFullTextRect = new Rect(339.5f, 45, 208.5f, 324);
            instructionImageRect = new Rect(339.5f, 51, 256f, 256f);
            tutorialButtonRect = new Rect(82, 175.5f, 217.5f, 49);
            
            // Placed by centering a 700 by 450 area; the 1024 by 512 size only bounds the group's
            // clipping.
            tutorialPageRect = new Rect((persistence.swidth - 700) * 0.5f, (persistence.sheight - 450) * 0.5f, 1024, 512);
            tutorialBaseRect = new Rect(0, 0, 698, 349);
            tutorialRect = new Rect[9];
            tutorialRect[0] = new Rect(225, 57, 256, 128);
            tutorialRect[1] = new Rect(238, 25, 265, 144);
            tutorialRect[2] = new Rect(60, 0, 512, 349);
            tutorialRect[3] = new Rect(60, 0, 512, 349);
            tutorialRect[4] = new Rect(60, 0, 512, 349);
            tutorialRect[5] = new Rect(53, 40, 332, 62);
            tutorialRect[6] = new Rect(0, 35, 489, 188);
            tutorialRect[7] = new Rect(62, 37, 319, 145);
            tutorialRect[8] = new Rect(234, 0, 464, 349);
            tutorialBGRect = new Rect(0, 0, persistence.swidth, persistence.sheight);
            // Back, close and forward share one y, 90 pixels above the bottom of that 450-high
            // area: for sheight 768 that is 768 - 159 - 90 = 519.
            tutorialBackRect = new Rect((persistence.swidth - 700) * 0.5f, persistence.sheight - (persistence.sheight - 450) * 0.5f - 90, 70, 70);
            tutorialForwardRect = new Rect(persistence.swidth - (persistence.swidth - 700) * 0.5f - 70.12f, persistence.sheight - (persistence.sheight - 450) * 0.5f - 90, 70, 70);
            tutorialCloseRect = new Rect((persistence.swidth - 93.5f) * 0.5f, persistence.sheight - (persistence.sheight - 450) * 0.5f - 90, 70, 70);
            tutorialBackIARect = new Rect((persistence.swidth - 700) * 0.5f, persistence.sheight - (persistence.sheight - 450) * 0.5f - 90, 70, 70);
            tutorialForwardIARect = new Rect(persistence.swidth - (persistence.swidth - 700) * 0.5f - 62.33f, persistence.sheight - (persistence.sheight - 450) * 0.5f - 90, 70, 70);

            resetRect = new Rect(0, 306, 61, 44);
            // Bottom-left corner, 70.5 by 68.5, in screen coordinates.
            exitRect = new Rect(0, persistence.sheight - 68.5f, 70.5f, 68.5f);
            xorig = 0.5f * persistence.swidth;
            yorig = 0.5f * persistence.sheight;
            gridw = new float[6];
            gridh = new float[6];
            gridw[0] = 0;
            // Cell sizes scale with the screen, so offsets measured in cells do not depend on
            // resolution.
            gridw[1] = persistence.swidth * 0.0319459f;
            gridw[2] = persistence.swidth * 0.0319459f;
            gridw[3] = persistence.swidth * 0.04083075f;
            gridw[4] = persistence.swidth * 0.04083075f;
            gridw[5] = persistence.swidth * 0.03175700f;

            gridh[0] = 0;
            gridh[1] = persistence.sheight * 0.0489583f;
            gridh[2] = persistence.sheight * 0.0489583f;
            gridh[3] = persistence.sheight * 0.06080625f;
            gridh[4] = persistence.sheight * 0.06080625f;
            gridh[5] = persistence.sheight * 0.04864500f;
            // Needs gridw[5] and gridh[5], so it must come after the grid arrays are filled.
            xorigSAW = new float[2] { xorig - 4.5f * gridw[5], xorig + 4.5f * gridw[5] };
            yorigSAW = yorig + 4.5f * gridh[5];

            xLeftBound = persistence.swidth * 0.2f;
            xRightBound = persistence.swidth * 0.8f;
            // Both buttons are drawn inside the instruction group, on the finish panel.
            exitRect2 = new Rect(112, 205, 174, 32);
            saveRect = new Rect(112, 145, 174, 32);
        }

        // HERE WE WILL SETUP ENVIRONMENT TO RECEIVE OUR MERGED ROTATION, TRANSLATION, 
        // AND SCALING INFORMATION.
        tMatrix = Matrix4x4.TRS(tOffset, tRotation, tScale);

        // HERE WE SET THE CURRENT TRANSFORMATION MATRIX TO THE MATRIX WE JUST COMPOSED
        // WITH THE VECTOR3 FOR OUR TRANSLATION, QUATERNION FOR OUR ROTATION, AND 
        // VECTOR3 FOR OUR SCALING UPDATED ABOVE.
        GUI.matrix = tMatrix;

        // GUI.matrix is set once before these calls and not restored, so every draw below,
        // including the panels and the quit button, goes through the same pan and zoom.
        drawTarget();
        drawStrikes();

        drawInstr();
        drawTutorial();

        // Quit appears only when not paused and with the tutorial closed; persistence.resetter
        // handles what happens next.
        if (!persistence.paused && tutorialCnt < 0 && GUI.Button(exitRect, "QUIT", persistence.zeroSkin.GetStyle("Exit Button"))) {
            persistence.resetter();
        }

        // Escape only sets paused; Update then holds block at 1 every frame while it stays set.
        if (Input.GetKey(KeyCode.Escape)) {
            persistence.paused = true;
        }
    }

    /// <summary>
    /// Two input paths: touch on Android and iPhone, mouse elsewhere. Target input is read only
    /// when no popup is up, the tutorial is closed and the instruction panel is hidden.
    /// </summary>
    void Update() {
        // Forced every frame while paused, so no shot can be placed; block goes back to 0 only
        // through a coroutine.
        if (persistence.paused) {
            block = 1;
        }

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            int count = Input.touchCount;
            // With no fingers down the state machine starts again, so every gesture begins at
            // WaitingForFirstTouch.
            if (count == 0) {
                ResetControlState();
            } else if (!popUpInfo.popUpStatus && tutorialCnt == -1 && showInstr == 0) {
                // Touch is a struct; the defaults are only placeholders until a matching finger is
                // found.
                Touch[] touches = Input.touches;
                Touch touch, firstTouch, secondTouch;
                touch = new Touch();
                firstTouch = new Touch();
                secondTouch = new Touch();

                bool firstPresent = false;
                bool secondPresent = false;

                // Wait for a new touch
                if (state == ControlState.WaitingForFirstTouch) {
                    // Records the first touch that has not ended or been canceled; the branch
                    // below can then run in the same frame.
                    for (int i = 0; i < count; i++) {
                        touch = touches[i];
                        if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled) {
                            state = ControlState.WaitingForSecondTouch;
                            firstTouchTime = Time.time;
                            fingerDown[0] = touch.fingerId;
                            fingerDownPosition[0] = touch.position;
                            fingerDownFrame[0] = Time.frameCount;
                            break;
                        }
                    }
                }

                // Have a first touch, waiting for a second one (time limited)
                if (state == ControlState.WaitingForSecondTouch) {
                    for (int i = 0; i < count; i++) {
                        touch = touches[i];
                        if (touch.phase != TouchPhase.Canceled) {
                            // A different finger while two or more are down starts a pinch.
                            if (count >= 2 && touch.fingerId != fingerDown[0]) {
                                // On a multitouch screen, we found it
                                state = ControlState.WaitingForMovement;
                                fingerDown[1] = touch.fingerId;
                                fingerDownPosition[1] = touch.position;
                                fingerDownFrame[1] = Time.frameCount;
                                break;
                            } else if (count == 1) {
                                // Waiting for a second finger, but only one touch
                                Vector2 distance = touch.position - fingerDownPosition[0];
                                // Moving more than 25 pixels on either axis turns the touch into a
                                // pan; for example, 30 pixels to the right goes to SlidingCamera.
                                if (Mathf.Abs(distance.x) > minimumDistance || Mathf.Abs(distance.y) > minimumDistance) {
                                    tOffsetOrig = tOffset;
                                    state = ControlState.SlidingCamera;
                                    break;
                                } else if (touch.fingerId == fingerDown[0]) {
                                    // Waiting for movement on a non multitouch screen: plot shot
                                    if (Time.time > firstTouchTime + minimumTimeUntilMove || touch.phase == TouchPhase.Ended) {
                                        state = ControlState.PlottingShot;
                                        // Undoes the view: with scale 2, offset x -200 and a
                                        // finger at x 600, the target x is (600 + 200) / 2 = 400.
                                        // y is flipped because touch y counts up from the bottom
                                        // while GUI y counts down from the top.
                                        float inputTX = (fingerDownPosition[0].x - tOffset.x) / tScale.x;
                                        float inputTY = (Screen.height - fingerDownPosition[0].y - tOffset.y) / tScale.y;
                                        // Needs unblocked clicks, edit mode off, x inside the 20%
                                        // to 80% band, and the touch outside
                                        // buttonAssets.groupRect.
                                        if (block == 0 && !buttonAssets.editMode && inputTX >= xLeftBound && inputTX <= xRightBound && !buttonAssets.groupRect.Contains(fingerDownPosition[0])) {
                                            // Also ignored when the side bar is open and the touch
                                            // falls in its absoluteCloseRect.
                                            if (!(sideBar.sideBarStatus == "open" && sideBar.absoluteCloseRect.Contains(fingerDownPosition[0]))) {
                                                placeNewBullet(inputTX, inputTY);
                                            }
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // Waiting for movement after touching the screen: zoom
                if (state == ControlState.WaitingForMovement) {
                    for (int i = 0; i < count; i++) {
                        touch = touches[i];
                        // A Began touch counts as the first finger only if it is that finger's
                        // capture frame; any other new finger replaces the tracked second finger
                        // id.
                        if (touch.phase == TouchPhase.Began) {
                            if (touch.fingerId == fingerDown[0] && fingerDownFrame[0] == Time.frameCount) {
                                firstTouch = touch;
                                firstPresent = true;
                            } else if (touch.fingerId != fingerDown[0] && touch.fingerId != fingerDown[1]) {
                                fingerDown[1] = touch.fingerId;
                                secondTouch = touch;
                                secondPresent = true;
                            }
                        }
                        // Ongoing touches are matched to the two tracked ids.
                        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Ended) {
                            if (touch.fingerId == fingerDown[0]) {
                                firstTouch = touch;
                                firstPresent = true;
                            } else if (touch.fingerId == fingerDown[1]) {
                                secondTouch = touch;
                                secondPresent = true;
                            }
                        }
                    }
                    if (firstPresent) {
                        if (secondPresent) {
                            // Compares the finger spread now with the spread at touch-down.
                            Vector2 originalDelta = fingerDownPosition[1] - fingerDownPosition[0];
                            Vector2 currentDelta = secondTouch.position - firstTouch.position;
                            // Allow a small zooming epsilon
                            if (state == ControlState.WaitingForMovement) {
                                // Positive when the fingers came together. Example: 300 pixels
                                // apart at first and 450 now gives -150, so scale 1 becomes 1 -
                                // (-150 / 150) = 2.
                                float distDelta = originalDelta.magnitude - currentDelta.magnitude;
                                if (Mathf.Abs(distDelta) > zoomEpsilon) {
                                    state = ControlState.ZoomingCamera;
                                    tScaleOrig = tScale.x;
                                    // Each 150 pixels of spread change is one step of scale, held
                                    // between 1 and 3.
                                    float scaleTemp = Mathf.Clamp(tScaleOrig - distDelta / 150, 1, 3);
                                    tScale = new Vector3(scaleTemp, scaleTemp, 1);

                                    // The pinch center uses the starting positions undone with the
                                    // old scale and offset, so it is fixed for the whole gesture.
                                    xcenter = ((fingerDownPosition[0].x - tOffset.x) / tScaleOrig + (fingerDownPosition[1].x - tOffset.x) / tScaleOrig) * 0.5f;
                                    ycenter = ((Screen.height - fingerDownPosition[0].y - tOffset.y) / tScaleOrig + (Screen.height - fingerDownPosition[1].y - tOffset.y) / tScaleOrig) * 0.5f;

                                    // Moves the pinch center to mid-screen, within pan limits.
                                    // Example: width 1024, xcenter 600, scale 2 gives -1200 + 512
                                    // = -688, inside [-1024, 0].
                                    float xChange = Mathf.Clamp(-xcenter * tScale.x + Screen.width * 0.5f, -Screen.width * (tScale.x - 1), 0);
                                    float yChange = Mathf.Clamp(-ycenter * tScale.y + Screen.height * 0.5f, -Screen.height * (tScale.x - 1), 0);
                                    
                                    tOffset = new Vector3(xChange, yChange, 0);
                                }
                            }
                        }
                    } else {
                        // The only finger that was being tracked got removed. (Happens on multitouch screens)
                        state = ControlState.WaitingForNoFingers;
                    }
                }

                // Sliding: one finger was moved
                if (state == ControlState.SlidingCamera) {
                    // Pans by the first reported touch relative to its touch-down point and the
                    // offset at pan start; y is subtracted because screen y runs up while GUI y
                    // runs down.
                    touch = touches[0];
                    Vector2 dragDistance = touch.position - fingerDownPosition[0];
                    // Apply the translation on the camera
                    tOffset = new Vector3(Mathf.Clamp(tOffsetOrig.x + dragDistance.x, -Screen.width * (tScale.x - 1), 0), Mathf.Clamp(tOffsetOrig.y - dragDistance.y, -Screen.height * (tScale.y - 1), 0), 0);
                }


                // Keeps applying the pinch every frame from tScaleOrig and the fixed xcenter and
                // ycenter set when zooming began.
                if (state == ControlState.RotatingCamera || state == ControlState.ZoomingCamera) {
                    for (int i = 0; i < count; i++) {
                        touch = touches[i];
                        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Ended) {
                            if (touch.fingerId == fingerDown[0]) {
                                firstTouch = touch;
                                firstPresent = true;
                            } else if (touch.fingerId == fingerDown[1]) {
                                secondTouch = touch;
                                secondPresent = true;
                            }
                        }
                    }

                    // If the first finger is gone the gesture ends and the state waits for every
                    // finger to lift.
                    if (firstPresent) {
                        if (secondPresent) {
                            Vector2 originalDelta = fingerDownPosition[1] - fingerDownPosition[0];
                            Vector2 currentDelta = secondTouch.position - firstTouch.position;
                            float distDelta = originalDelta.magnitude - currentDelta.magnitude;
                            float scaleTemp = Mathf.Clamp(tScaleOrig - distDelta / 150, 1, 3);
                            tScale = new Vector3(scaleTemp, scaleTemp, 1);

                            float xChange = Mathf.Clamp(-xcenter * tScale.x + Screen.width * 0.5f, -Screen.width * (tScale.x - 1), 0);
                            float yChange = Mathf.Clamp(-ycenter * tScale.y + Screen.height * 0.5f, -Screen.height * (tScale.x - 1), 0);
                            tOffset = new Vector3(xChange, yChange, 0);
                        }
                    } else {
                        // The only finger that was being tracked got removed. (Happens on multitouch screens)
                        state = ControlState.WaitingForNoFingers;
                    }
                }
            }
        } else if (!popUpInfo.popUpStatus && tutorialCnt == -1 && showInstr == 0) {
            // Remembers where the press began and the offset then, so a drag pans relative to
            // both.
            if (Input.GetMouseButtonDown(0)) {
                mouseDownPos = Input.mousePosition;
                tOffsetOrig = tOffset;
            }
            // EditingBullet is set by drawStrikes while a bullet is dragged, so moving a bullet
            // does not also pan the view.
            if (Input.GetMouseButton(0) && state != ControlState.EditingBullet) {
                // 10 pixels of movement turns the press into a pan for the rest of that press.
                if ((new Vector2(Input.mousePosition.x, Input.mousePosition.y) - mouseDownPos).magnitude > 10) {
                    isSwiping = true;
                }
                if (isSwiping) {
                    Vector2 dragDistance = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - mouseDownPos;
                    tOffset = new Vector3(Mathf.Clamp(tOffsetOrig.x + dragDistance.x, -Screen.width * (tScale.x - 1), 0), Mathf.Clamp(tOffsetOrig.y - dragDistance.y, -Screen.height * (tScale.y - 1), 0), 0);
                }
            }
            // A release that never became a pan places a shot, with the same checks as the touch
            // path.
            if (Input.GetMouseButtonUp(0)) {
                if (!isSwiping) {
                    float inputTX = (Input.mousePosition.x - tOffset.x) / tScale.x;
                    float inputTY = (Screen.height - Input.mousePosition.y - tOffset.y) / tScale.y;
                    if (block == 0 && !buttonAssets.editMode && inputTX >= xLeftBound && inputTX <= xRightBound && !buttonAssets.groupRect.Contains(Input.mousePosition)) {
                        if (!(sideBar.sideBarStatus == "open" && sideBar.absoluteCloseRect.Contains(Input.mousePosition))) {
                            placeNewBullet(inputTX, inputTY);
                        }
                    }
                }
                // Clears the pan flag and the state, which also ends EditingBullet.
                isSwiping = false;
                ResetControlState();
            }
            // Each notch zooms out by 0.05, down to 1, and pans toward the mouse x. Example: width
            // 1024, scale 1.5, mouse x 300 gives -450 + 512 = 62, clamped to 0.
            if (Input.GetAxis("Mouse ScrollWheel") < 0) {
                float sc = Mathf.Clamp(tScale.x - 0.05f, 1, 3);
                tScale = new Vector3(sc, sc, 1);
                float xChange = Mathf.Clamp(-Input.mousePosition.x * tScale.x + Screen.width * 0.5f, -Screen.width * (tScale.x - 1), 0);
                float yChange = Mathf.Clamp(Input.mousePosition.y * tScale.y - Screen.height * 2, -Screen.height * (tScale.y - 1), 0);
                tOffset = new Vector3(xChange, yChange, 0);
            }
            // Zooms in by 0.05 per notch up to 3, with the same pan rule as zooming out.
            if (Input.GetAxis("Mouse ScrollWheel") > 0) {
                float sc = Mathf.Clamp(tScale.x + 0.05f, 1, 3);
                tScale = new Vector3(sc, sc, 1);
                float xChange = Mathf.Clamp(-Input.mousePosition.x * tScale.x + Screen.width * 0.5f, -Screen.width * (tScale.x - 1), 0);
                float yChange = Mathf.Clamp(Input.mousePosition.y * tScale.y - Screen.height * 2, -Screen.height * (tScale.y - 1), 0);
                tOffset = new Vector3(xChange, yChange, 0);
            }
        }
    }

    /// <summary>
    /// Stores one strike and, when it completes a group of three, resets the view and works out the
    /// correction. The correction goes to the popup, the side bar and the session, and a ShotGroup
    /// outline is built.
    /// </summary>
    private void placeNewBullet(float inputX, float inputY) {
        // Runs with roundCounter before the increment: the argument is 0 only when this shot
        // completes a group. Example: roundCounter 2 gives 3 % 3 = 0, and 2 < 9 still unlocks
        // after 0.4 seconds.
        StartCoroutine(lockclicks((roundCounter + 1) % 3));
        // Shots past the 24th are not stored, though lockclicks above has already run.
        if (roundCounter < 24) {
            strikes[roundCounter] = new Bullet(inputX, inputY);
            roundCounter++;
            
            if (roundCounter % 3 == 0) {
                // The view goes back to scale 1 so the finished group is seen in full.
                tScale = new Vector3(1, 1, 1);
                tOffset = new Vector3(0, 0, 0);

                buttonAssets.CalculateStatus = "open";
                // Must run before getAvg, which leaves flyers out of the average.
                flyerCheck();
                directions = getAvg(roundCounter);
                
                // The first groups are handled together until roundCounter passes firstCalc. A
                // valid first group at 3 matches none of the branches below, so its result is not
                // shown until the groups are compared.
                if (roundCounter <= firstCalc) {
                    // Two or more flyers are reported at once. The slot index is negative here and
                    // is clamped: at round 3 with firstCalc 9, (3 - 9) / 3 = -2 becomes slot 0.
                    if (!directions.valid) {
                        popUpInfo.directions = directions;
                        persistence.thisSession.addRound(directions);
                        int arrayIndex = (roundCounter - firstCalc) / 3;
                        sideBar.directions[Mathf.Clamp(arrayIndex, 0, 7)] = directions;
                        popUpInfo.popUpStatus = true;
                    } else if (roundCounter == 6) {
                        // When the first two group centers agree, the correction comes from both
                        // and later groups are handled one by one; otherwise a third group is
                        // awaited.
                        if (closeSet(roundCounter)) {
                            firstCalc = 6;
                            // With roundCounter 6 and firstCalc 6 the argument is 0 and 6 < 6 is
                            // false, so this leaves block at 1.
                            StartCoroutine(lockclicks(roundCounter % 3));
                            
                            Vector2 v1 = getTriangulation(3);
                            Vector2 v2 = getTriangulation(6);

                            directions = getAvg(v1, v2);
                            // An all-zero valid correction during a fresh run opens the finish
                            // panel.
                            if (directions.windageNum == 0 && directions.frontSightNum == 0 && directions.valid == true && justZeroed == true) {
                                showInstr = 2;
                            }
                            persistence.thisSession.addRound(directions);
                            popUpInfo.directions = directions;
                            // (6 - 6) / 3 = 0: the first side bar slot.
                            sideBar.directions[(roundCounter - firstCalc) / 3] = directions;
                            popUpInfo.popUpStatus = true;
                        } else {
                            firstCalc = 9;
                        }
                    } else if (roundCounter == 9) {
                        // At round 9 the third group center is checked against both earlier ones;
                        // if they agree, the three centers are averaged.
                        if (closeSet(roundCounter)) {
                            Vector2 v1 = getTriangulation(3);
                            Vector2 v2 = getTriangulation(6);
                            Vector2 v3 = getTriangulation(9);

                            directions = getAvg(v1, v2, v3);
                            if (directions.windageNum == 0 && directions.frontSightNum == 0 && directions.valid == true && justZeroed == true) {
                                showInstr = 2;
                            }
                            persistence.thisSession.addRound(directions);
                            popUpInfo.directions = directions;
                            sideBar.directions[(roundCounter - firstCalc) / 3] = directions;
                            popUpInfo.popUpStatus = true;
                        } else {
                            // Otherwise the result of getAvg for the last group alone is reported,
                            // marked not valid.
                            directions = new Directions((int)Mathf.Abs(xavg), xdir, (int)Mathf.Abs(yavg), ydir, false, false);
                            persistence.thisSession.addRound(directions);
                            popUpInfo.directions = directions;
                            sideBar.directions[(roundCounter - firstCalc) / 3] = directions;
                            popUpInfo.popUpStatus = true;
                        }
                    }
                } else {
                    // After firstCalc each group is reported alone; for example with firstCalc 6
                    // and round 12 the slot is (12 - 6) / 3 = 2.
                    if (directions.windageNum == 0 && directions.frontSightNum == 0 && directions.valid == true && justZeroed == true) {
                        showInstr = 2;
                    }
                    popUpInfo.directions = directions;
                    persistence.thisSession.addRound(directions);
                    sideBar.directions[(roundCounter - firstCalc) / 3] = directions;
                    popUpInfo.popUpStatus = true;
                }
                
                // Group index from round count: round 6 gives (6 - 1) / 3 = 1. moveCircle then
                // fits the outline to this group.
                int groupNum = (roundCounter - 1) / 3;
                shotGroups[groupNum] = new ShotGroup(groupNum);
                moveCircle();
            }
        }
    }

    /// <summary>
    /// Shows page tutorialCnt over a full-screen background. The back button becomes a plain image
    /// on the first page and the forward button on the last; close sets tutorialCnt to -1.
    /// </summary>
    private void drawTutorial() {
        if (tutorialCnt > -1) {
            GUI.DrawTexture(tutorialBGRect, tutorialBack);
            GUI.BeginGroup(tutorialPageRect);
            GUI.DrawTexture(tutorialBaseRect, tutorialBase);
            GUI.DrawTexture(tutorialRect[tutorialCnt], tutorial[tutorialCnt]);
            GUI.EndGroup();
            if (tutorialCnt > 0) {
                if (GUI.Button(tutorialBackRect, string.Empty, persistence.zeroSkin.GetStyle("Tutorial Back"))) {
                    tutorialCnt--;
                }
            } else {
                GUI.DrawTexture(tutorialBackIARect, tutorialBackIA);
            }

            if (GUI.Button(tutorialCloseRect, string.Empty, persistence.zeroSkin.GetStyle("Tutorial Close"))) {
                tutorialCnt = -1;
            }

            // tutorial.Length - 1 is the last page, so forward cannot step past the array end.
            if (tutorialCnt < tutorial.Length - 1) {
                if (GUI.Button(tutorialForwardRect, string.Empty, persistence.zeroSkin.GetStyle("Tutorial Forward"))) {
                    tutorialCnt++;
                }
            } else {
                GUI.DrawTexture(tutorialForwardIARect, tutorialForwardIA);
            }
        }
    }

    /// <summary>
    /// Draws the start panel (showInstr 1) or the finish panel (showInstr 2) in a group centered on
    /// screen, with GUI.depth 0 to place it in front.
    /// </summary>
    private void drawInstr() {
        if (showInstr > 0) {
            GUI.depth = 0;

            GUI.BeginGroup(groupRect);
            if (showInstr == 1) {
                GUI.DrawTexture(bgRect, fadebg);
                if (persistence.imageIndex < 3) {
                    GUI.DrawTexture(instructionImageRect, startRearElevation[persistence.imageIndex]);
                }
                // Opens the tutorial at page 0, only if it is not open already.
                if (GUI.Button(tutorialButtonRect, string.Empty, persistence.zeroSkin.GetStyle("Tutorial Start"))) {
                    if (tutorialCnt < 0) {
                        tutorialCnt = 0;
                    }
                }
            } else {
                // The finish panel offers reset within this screen, save and leave (addSession,
                // then persistence.resetter), or leave without saving.
                GUI.DrawTexture(bgRect, fadebg2);
                if (persistence.imageIndex < 3) {
                    GUI.DrawTexture(instructionImageRect, endRearElevation[persistence.imageIndex]);
                }
                if (GUI.Button(resetRect, "RESET", persistence.zeroSkin.GetStyle("Reset Button"))) {
                    resetter();
                }
                if (GUI.Button(saveRect, string.Empty, persistence.zeroSkin.GetStyle("Exit Save"))) {
                    persistence.addSession();
                    persistence.resetter();
                }
                if (GUI.Button(exitRect2, string.Empty, persistence.zeroSkin.GetStyle("Exit No Save"))) {
                    persistence.resetter();
                }
            }
            // imageIndex 0 shows entry 0 or 1; imageIndex 3 on the start panel shows entry 3; the
            // finish panel of other indexes shows entry 2. Example: imageIndex 1 on the start
            // panel shows no text.
            if (persistence.imageIndex == 0) {
                GUI.Label(instructionTextRect, instructions[showInstr - 1], persistence.zeroSkin.GetStyle("Intro Text"));
            } else if (persistence.imageIndex == 3 && showInstr == 1) {
                GUI.Label(instructionFullTextRect, instructions[3], persistence.zeroSkin.GetStyle("Intro Text"));
            } else if (showInstr == 2) {
                GUI.Label(instructionTextRect, "" + instructions[showInstr], persistence.zeroSkin.GetStyle("Intro Text"));
            }


            // Closing the finish panel clears justZeroed, so later zero corrections do not reopen
            // it. Clicks unblock 0.2 seconds after closing.
            if (GUI.Button(closeRect, string.Empty, persistence.zeroSkin.GetStyle("Close Button"))) {
                if (showInstr == 2) {
                    justZeroed = false;
                }

                StartCoroutine(unlockclicks());
                showInstr = 0;
            }
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Draws in unscaled screen-sized coordinates; GUI.matrix does the zoom and pan.
    /// </summary>
    private void drawTarget() {
        GUI.DrawTexture(new Rect(0, 0, persistence.swidth, persistence.sheight), ZeroTargetTexture[persistence.weaponSelected]);
    }

    /// <summary>
    /// Each placed strike is a RepeatButton styled by its flyer flag; RepeatButton reports true on
    /// every frame it is held, so a drag in edit mode follows the pointer.
    /// </summary>
    private void drawStrikes() {
        for (int i = 0; i < roundCounter; i++) {
            if (!strikes[i].flyer) {
                if (GUI.RepeatButton(new Rect(strikes[i].drawX - strikes[i].drawWH * 0.5f, strikes[i].drawY - strikes[i].drawWH * 0.5f, strikes[i].drawWH, strikes[i].drawWH), string.Empty, persistence.zeroSkin.GetStyle("Bullet"))) {
                    if (buttonAssets.editMode && strikes[i].editmode) {
                        // The pointer is undone through the view and held within 158 to 640 in x
                        // and 0 to 480 in y. flyerCheck and moveCircle then act on the last three
                        // strikes, whichever strike was moved.
                        strikes[i].continueDrag(Mathf.Clamp((Input.mousePosition.x - tOffset.x) / tScale.x, 158, 640), Mathf.Clamp((Screen.height - Input.mousePosition.y - tOffset.y) / tScale.y, 0, 480));
                        flyerCheck();
                        moveCircle();
                        // Stops the mouse path in Update from panning until release.
                        state = ControlState.EditingBullet;
                    }
                }
            } else {
                if (GUI.RepeatButton(new Rect(strikes[i].drawX - strikes[i].drawWH * 0.5f, strikes[i].drawY - strikes[i].drawWH * 0.5f, strikes[i].drawWH, strikes[i].drawWH), string.Empty, persistence.zeroSkin.GetStyle("BulletFlyer"))) {
                    if (buttonAssets.editMode && strikes[i].editmode) {
                        strikes[i].continueDrag(Mathf.Clamp((Input.mousePosition.x - tOffset.x) / tScale.x, 158, 640), Mathf.Clamp((Screen.height - Input.mousePosition.y - tOffset.y) / tScale.y, 0, 480));
                        flyerCheck();
                        moveCircle();
                        state = ControlState.EditingBullet;
                    }
                }
            }
        }
        // One outline label per completed group, styled "shotGroup" plus the group index.
        for (int i = 0; i < Mathf.Floor(roundCounter / 3); i++) {
            GUI.Label(new Rect(shotGroups[i].drawX, shotGroups[i].drawY, shotGroups[i].drawWH, shotGroups[i].drawWH), string.Empty, persistence.zeroSkin.GetStyle("shotGroup" + i));
        }
    }

    /// <summary>
    /// StartCoroutine runs this up to its first yield at once, so block becomes 1 and the check
    /// uses the caller's current roundCounter. Example: at round 11 with firstCalc 9, type 0 leaves
    /// block at 1 here.
    /// </summary>
    public IEnumerator lockclicks(int type) {
        block = 1;
        if (type != 0 || roundCounter < firstCalc) {
            yield return new WaitForSeconds(0.4f);
            block = 0;
        }
    }

    /// <summary>
    /// Short delay, so the click that closed the panel does not also place a shot.
    /// </summary>
    public IEnumerator unlockclicks() {
        yield return new WaitForSeconds(0.2f);
        block = 0;
    }

    /// <summary>
    /// Works on the last three strikes before roundCounter, leaving flyers out. Non-flyers fill b1
    /// to b3 newest first. Their mean offset from center, in grid cells, is scaled per imageIndex
    /// and rounded to whole clicks. closecalc is true when all three strikes lie within 2.1 cells
    /// of center.
    /// </summary>
    public Directions getAvg(int rc) {
        int flyerC = 0;
        bool valid = true;
        bool closecalc = true;
        
        Bullet b1 = new Bullet();
        Bullet b2 = new Bullet();
        Bullet b3 = new Bullet();

        float[] dists = new float[3];

        for (int i = 1; i < 4; i++) {
            // Distance in cells: a strike 2 cells right and 1 cell down is sqrt(5), about 2.24,
            // which fails the 2.1 test below.
            dists[i - 1] = (new Vector2(strikes[roundCounter - i].drawX / gridw[persistence.weaponSelected], strikes[roundCounter - i].drawY / gridh[persistence.weaponSelected]) - new Vector2(xorig / gridw[persistence.weaponSelected], yorig / gridh[persistence.weaponSelected])).magnitude;
            // i - flyerC counts non-flyers seen so far. Example: newest normal, middle a flyer,
            // oldest normal gives b1 as the newest and b2 as the oldest.
            if (strikes[roundCounter - i].flyer) {
                flyerC++;
            } else if (i - flyerC == 1) {
                b1 = strikes[roundCounter - i];
            } else if (i - flyerC == 2) {
                b2 = strikes[roundCounter - i];
            } else if (i - flyerC == 3) {
                b3 = strikes[roundCounter - i];
            }
        }

        // With no flyers the mean of three offsets is used. Example for imageIndex 0: a mean of
        // 1.5 cells right gives xavg = 3 * 1.5 = 4.5.
        if (flyerC == 0) {
            if (persistence.imageIndex == 0) {
                xavg = 3 * ((b1.drawX + b2.drawX + b3.drawX - 3 * xorig) / (gridw[persistence.weaponSelected] * 3));
            } else if (persistence.imageIndex == 1) {
                xavg = ((b1.drawX + b2.drawX + b3.drawX - 3 * xorig) / (gridw[persistence.weaponSelected] * 3)) * acogMultiplier[persistence.weaponSelected] * 16;
            } else if (persistence.imageIndex == 2) {
                xavg = ((b1.drawX + b2.drawX + b3.drawX - 3 * xorig) / (gridw[persistence.weaponSelected] * 3)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
            } else if (persistence.imageIndex == 3) {
                xavg = 2 * ((b1.drawX + b2.drawX + b3.drawX - 3 * xorigSAW[persistence.leftRight]) / (gridw[persistence.weaponSelected] * 3));
            }

            // Rounds with halves going toward zero: 4.5 becomes 4 and 4.6 becomes 5; -4.5 becomes
            // -4 and -4.7 becomes -5.
            if (xavg > 0) {
                if (xavg % 1 > 0.5) {
                    xavg = Mathf.Ceil(xavg);
                } else {
                    xavg = Mathf.Floor(xavg);
                }
            } else {
                if (Mathf.Abs(xavg % 1) > 0.5) {
                    xavg = Mathf.Floor(xavg);
                } else {
                    xavg = Mathf.Ceil(xavg);
                }
            }

            // drawY grows downward, so a positive yavg means the group is below center. For
            // imageIndex 0 the y mean is not scaled.
            if (persistence.imageIndex == 0) {
                yavg = (b1.drawY + b2.drawY + b3.drawY - 3 * yorig) / (gridh[persistence.weaponSelected] * 3);
            } else if (persistence.imageIndex == 1) {
                yavg = ((b1.drawY + b2.drawY + b3.drawY - 3 * yorig) / (gridh[persistence.weaponSelected] * 3)) * acogMultiplier[persistence.weaponSelected] * 16;
            } else if (persistence.imageIndex == 2) {
                yavg = ((b1.drawY + b2.drawY + b3.drawY - 3 * yorig) / (gridh[persistence.weaponSelected] * 3)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
            } else if (persistence.imageIndex == 3) {
                yavg = 2 * ((b1.drawY + b2.drawY + b3.drawY - 3 * yorigSAW) / (gridh[persistence.weaponSelected] * 3));
            }

            if (yavg > 0) {
                if (yavg % 1 > 0.5) {
                    yavg = Mathf.Ceil(yavg);
                } else {
                    yavg = Mathf.Floor(yavg);
                }
            } else {
                if (Mathf.Abs(yavg % 1) > 0.5) {
                    yavg = Mathf.Floor(yavg);
                } else {
                    yavg = Mathf.Ceil(yavg);
                }
            }
        } else if (flyerC == 1) {
            // With one flyer the same scaling is applied to the mean of the two remaining strikes.
            if (persistence.imageIndex == 0) {
                xavg = 3 * ((b1.drawX + b2.drawX - 2 * xorig) / (gridw[persistence.weaponSelected] * 2));
            } else if (persistence.imageIndex == 1) {
                xavg = ((b1.drawX + b2.drawX - 2 * xorig) / (gridw[persistence.weaponSelected] * 2)) * acogMultiplier[persistence.weaponSelected] * 16;
            } else if (persistence.imageIndex == 2) {
                xavg = ((b1.drawX + b2.drawX - 2 * xorig) / (gridw[persistence.weaponSelected] * 2)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
            } else if (persistence.imageIndex == 3) {
                xavg = 2 * ((b1.drawX + b2.drawX - 2 * xorigSAW[persistence.leftRight]) / (gridw[persistence.weaponSelected] * 2));
            }

            if (xavg > 0) {
                if (xavg % 1 > 0.5) {
                    xavg = Mathf.Ceil(xavg);
                } else {
                    xavg = Mathf.Floor(xavg);
                }
            } else {
                if (Mathf.Abs(xavg % 1) > 0.5) {
                    xavg = Mathf.Floor(xavg);
                } else {
                    xavg = Mathf.Ceil(xavg);
                }
            }

            if (persistence.imageIndex == 0) {
                yavg = (b1.drawY + b2.drawY - 2 * yorig) / (gridh[persistence.weaponSelected] * 2);
            } else if (persistence.imageIndex == 1) {
                yavg = ((b1.drawY + b2.drawY - 2 * yorig) / (gridh[persistence.weaponSelected] * 2)) * acogMultiplier[persistence.weaponSelected] * 16;
            } else if (persistence.imageIndex == 2) {
                yavg = ((b1.drawY + b2.drawY - 2 * yorig) / (gridh[persistence.weaponSelected] * 2)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
            } else if (persistence.imageIndex == 3) {
                yavg = 2 * ((b1.drawY + b2.drawY - 2 * yorigSAW) / (gridh[persistence.weaponSelected] * 2));
            }

            if (yavg > 0) {
                if (yavg % 1 > 0.5) {
                    yavg = Mathf.Ceil(yavg);
                } else {
                    yavg = Mathf.Floor(yavg);
                }
            } else {
                if (Mathf.Abs(yavg % 1) > 0.5) {
                    yavg = Mathf.Floor(yavg);
                } else {
                    yavg = Mathf.Ceil(yavg);
                }
            }
        } else {
            // Two or more flyers give no usable mean: both counts are 0 and the result is marked
            // not valid.
            xavg = 0;
            yavg = 0;
            valid = false;
        }

        // Left of center turns clockwise and right turns counter-clockwise; "no" when the rounded
        // count is 0.
        if (xavg < 0) {
            xdir = "clockwise";
        } else if (xavg > 0) {
            xdir = "counter-clockwise";
        } else {
            xdir = "no";
        }

        // Below center turns clockwise and above turns counter-clockwise.
        if (yavg < 0) {
            ydir = "counter-clockwise";
        } else if (yavg > 0) {
            ydir = "clockwise";
        } else {
            ydir = "no";
        }

        // Every strike, flyers included, must be inside 2.1 cells.
        if (dists[0] < 2.1 && dists[1] < 2.1 && dists[2] < 2.1) {
            closecalc = true;
        } else {
            closecalc = false;
        }

        // The counts are already whole numbers; only their size goes into Directions, and the sign
        // lives in xdir and ydir.
        return new Directions((int)Mathf.Abs(xavg), xdir, (int)Mathf.Abs(yavg), ydir, valid, closecalc);
    }

    /// <summary>
    /// Same scaling and rounding as above, applied to two group centers in draw coordinates from
    /// getTriangulation; always marked valid, with closecalc false.
    /// </summary>
    public Directions getAvg(Vector2 v1, Vector2 v2) {
        bool valid = true;

        if (persistence.imageIndex == 0) {
            xavg = 3 * ((v1.x + v2.x - 2 * xorig) / (gridw[persistence.weaponSelected] * 2));
        } else if (persistence.imageIndex == 1) {
            xavg = ((v1.x + v2.x - 2 * xorig) / (gridw[persistence.weaponSelected] * 2)) * acogMultiplier[persistence.weaponSelected] * 16;
        } else if (persistence.imageIndex == 2) {
            xavg = ((v1.x + v2.x - 2 * xorig) / (gridw[persistence.weaponSelected] * 2)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
        } else if (persistence.imageIndex == 3) {
            xavg = 2 * ((v1.x + v2.x - 2 * xorigSAW[persistence.leftRight]) / (gridw[persistence.weaponSelected] * 2));
        }

        if (xavg > 0) {
            if (xavg % 1 > 0.5) {
                xavg = Mathf.Ceil(xavg);
            } else {
                xavg = Mathf.Floor(xavg);
            }
        } else {
            if (Mathf.Abs(xavg % 1) > 0.5) {
                xavg = Mathf.Floor(xavg);
            } else {
                xavg = Mathf.Ceil(xavg);
            }
        }

        if (persistence.imageIndex == 0) {
            yavg = (v1.y + v2.y - 2 * yorig) / (gridh[persistence.weaponSelected] * 2);
        } else if (persistence.imageIndex == 1) {
            yavg = ((v1.y + v2.y - 2 * yorig) / (gridh[persistence.weaponSelected] * 2)) * acogMultiplier[persistence.weaponSelected] * 16;
        } else if (persistence.imageIndex == 2) {
            yavg = ((v1.y + v2.y - 2 * yorig) / (gridh[persistence.weaponSelected] * 2)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
        } else if (persistence.imageIndex == 3) {
            yavg = 2 * ((v1.y + v2.y - 2 * yorigSAW) / (gridh[persistence.weaponSelected] * 2));
        }

        if (yavg > 0) {
            if (yavg % 1 > 0.5) {
                yavg = Mathf.Ceil(yavg);
            } else {
                yavg = Mathf.Floor(yavg);
            }
        } else {
            if (Mathf.Abs(yavg % 1) > 0.5) {
                yavg = Mathf.Floor(yavg);
            } else {
                yavg = Mathf.Ceil(yavg);
            }
        }

        if (xavg < 0) {
            xdir = "clockwise";
        } else if (xavg > 0) {
            xdir = "counter-clockwise";
        } else {
            xdir = "no";
        }

        if (yavg < 0) {
            ydir = "counter-clockwise";
        } else if (yavg > 0) {
            ydir = "clockwise";
        } else {
            ydir = "no";
        }

        return new Directions((int)Mathf.Abs(xavg), xdir, (int)Mathf.Abs(yavg), ydir, valid, false);
    }

    /// <summary>
    /// Three-center version used at round 9; same scaling, rounding and direction rules.
    /// </summary>
    public Directions getAvg(Vector2 v1, Vector2 v2, Vector2 v3) {
        bool valid = true;

        if (persistence.imageIndex == 0) {
            xavg = 3 * ((v1.x + v2.x + v3.x - 3 * xorig) / (gridw[persistence.weaponSelected] * 3));
        } else if (persistence.imageIndex == 1) {
            xavg = ((v1.x + v2.x + v3.x - 3 * xorig) / (gridw[persistence.weaponSelected] * 3)) * acogMultiplier[persistence.weaponSelected] * 16;
        } else if (persistence.imageIndex == 2) {
            xavg = ((v1.x + v2.x + v3.x - 3 * xorig) / (gridw[persistence.weaponSelected] * 3)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
        } else if (persistence.imageIndex == 3) {
            xavg = 2 * ((v1.x + v2.x + v3.x - 3 * xorigSAW[persistence.leftRight]) / (gridw[persistence.weaponSelected] * 3));
        }

        if (xavg > 0) {
            if (xavg % 1 > 0.5) {
                xavg = Mathf.Ceil(xavg);
            } else {
                xavg = Mathf.Floor(xavg);
            }
        } else {
            if (Mathf.Abs(xavg % 1) > 0.5) {
                xavg = Mathf.Floor(xavg);
            } else {
                xavg = Mathf.Ceil(xavg);
            }
        }

        if (persistence.imageIndex == 0) {
            yavg = (v1.y + v2.y + v3.y - 3 * yorig) / (gridh[persistence.weaponSelected] * 3);
        } else if (persistence.imageIndex == 1) {
            yavg = ((v1.y + v2.y + v3.y - 3 * yorig) / (gridh[persistence.weaponSelected] * 3)) * acogMultiplier[persistence.weaponSelected] * 16;
        } else if (persistence.imageIndex == 2) {
            yavg = ((v1.y + v2.y + v3.y - 3 * yorig) / (gridh[persistence.weaponSelected] * 3)) * cqcMultiplier[persistence.weaponSelected] * 0.25f;
        } else if (persistence.imageIndex == 3) {
            yavg = 2 * ((v1.y + v2.y + v3.y - 3 * yorigSAW) / (gridh[persistence.weaponSelected] * 3));
        }

        if (yavg > 0) {
            if (yavg % 1 > 0.5) {
                yavg = Mathf.Ceil(yavg);
            } else {
                yavg = Mathf.Floor(yavg);
            }
        } else {
            if (Mathf.Abs(yavg % 1) > 0.5) {
                yavg = Mathf.Floor(yavg);
            } else {
                yavg = Mathf.Ceil(yavg);
            }
        }

        if (xavg < 0) {
            xdir = "clockwise";
        } else if (xavg > 0) {
            xdir = "counter-clockwise";
        } else {
            xdir = "no";
        }

        if (yavg < 0) {
            ydir = "counter-clockwise";
        } else if (yavg > 0) {
            ydir = "clockwise";
        } else {
            ydir = "no";
        }

        return new Directions((int)Mathf.Abs(xavg), xdir, (int)Mathf.Abs(yavg), ydir, valid, false);
    }

    /// <summary>
    /// Fits a square outline around the newest group, leaving flyers out. If the spread on either
    /// axis exceeds 3.5 cells, the outline is parked at (4000, 4000) with size 0 so it stays off
    /// screen.
    /// </summary>
    private void moveCircle() {
        int flyerC = 0;

        Bullet b1 = new Bullet();
        Bullet b2 = new Bullet();
        Bullet b3 = new Bullet();

        for (int i = 1; i < 4; i++) {
            if (strikes[roundCounter - i].flyer) {
                flyerC++;
            } else if (i - flyerC == 1) {
                b1 = strikes[roundCounter - i];
            } else if (i - flyerC == 2) {
                b2 = strikes[roundCounter - i];
            } else if (i - flyerC == 3) {
                b3 = strikes[roundCounter - i];
            }
        }

        // With two or more flyers these extremes stay 0, so the outline's size comes only from 2 *
        // b1.drawWH.
        float xMax = 0, xMin = 0, yMax = 0, yMin = 0;
        bool closecalc = true;
        
        if (flyerC == 0) {
            xMax = Mathf.Max(b1.drawX, b2.drawX, b3.drawX);
            xMin = Mathf.Min(b1.drawX, b2.drawX, b3.drawX);

            yMax = Mathf.Max(b1.drawY, b2.drawY, b3.drawY);
            yMin = Mathf.Min(b1.drawY, b2.drawY, b3.drawY);
            
            if (Mathf.Abs(xMax - xMin) > gridw[persistence.weaponSelected] * 3.5) {
                closecalc = false;
            } else {
                closecalc = true;
            }
            
            if (Mathf.Abs(yMax - yMin) > gridh[persistence.weaponSelected] * 3.5) {
                closecalc = false;
            }

        } else if (flyerC == 1) {
            xMax = Mathf.Max(b1.drawX, b2.drawX);
            xMin = Mathf.Min(b1.drawX, b2.drawX);

            yMax = Mathf.Max(b1.drawY, b2.drawY);
            yMin = Mathf.Min(b1.drawY, b2.drawY);

            closecalc = true;
        }

        float size = 0;
        if (closecalc) {
            // Example: x 100, 120, 110 and y 200, 230, 210 with drawWH 10 give size 30 + 20 = 50,
            // tempX = 100 + 10 - 25 = 85 and tempY = 200 + 15 - 25 - 2.5 = 187.5.
            size = Mathf.Max(xMax - xMin, yMax - yMin) + 2 * b1.drawWH;
            float tempX = xMin + (xMax - xMin) / 2 - (size) / 2;
            float tempY = yMin + (yMax - yMin) / 2 - (size) / 2 - b1.drawWH * 0.25f;
            // Slot (roundCounter - 1) / 3 is the group just filled, the same slot placeNewBullet
            // created.
            shotGroups[(roundCounter - 1) / 3].setGroup(tempX, tempY, size, closecalc);
        } else {
            shotGroups[(roundCounter - 1) / 3].setGroup(4000, 4000, size, closecalc);
        }
    }
    
    /// <summary>
    /// Marks each of the last three strikes as a flyer when it is more than 2 cells from both
    /// others in x, or more than 2 cells from both in y. All three flags are set again on each
    /// call, so dragging a strike back can clear one. Example with gridw 30: x 100, 110, 200 flags
    /// only the 200 strike, since 90 and 100 both exceed 60.
    /// </summary>
    private void flyerCheck() {
        if ((Mathf.Abs(strikes[roundCounter - 3].drawX - strikes[roundCounter - 2].drawX) > ((gridw[persistence.weaponSelected] * 2)) && Mathf.Abs(strikes[roundCounter - 3].drawX - strikes[roundCounter - 1].drawX) > ((gridw[persistence.weaponSelected] * 2))) || (Mathf.Abs(strikes[roundCounter - 3].drawY - strikes[roundCounter - 2].drawY) > ((gridh[persistence.weaponSelected] * 2)) && Mathf.Abs(strikes[roundCounter - 3].drawY - strikes[roundCounter - 1].drawY) > ((gridh[persistence.weaponSelected] * 2)))) {
            strikes[roundCounter - 3].flyer = true;
        } else {
            strikes[roundCounter - 3].flyer = false;
        }

        if ((Mathf.Abs(strikes[roundCounter - 2].drawX - strikes[roundCounter - 3].drawX) > ((gridw[persistence.weaponSelected] * 2)) && Mathf.Abs(strikes[roundCounter - 2].drawX - strikes[roundCounter - 1].drawX) > ((gridw[persistence.weaponSelected] * 2))) || (Mathf.Abs(strikes[roundCounter - 2].drawY - strikes[roundCounter - 3].drawY) > ((gridh[persistence.weaponSelected] * 2)) && Mathf.Abs(strikes[roundCounter - 2].drawY - strikes[roundCounter - 1].drawY) > ((gridh[persistence.weaponSelected] * 2)))) {
            strikes[roundCounter - 2].flyer = true;
        } else {
            strikes[roundCounter - 2].flyer = false;
        }

        if ((Mathf.Abs(strikes[roundCounter - 1].drawX - strikes[roundCounter - 2].drawX) > ((gridw[persistence.weaponSelected] * 2)) && Mathf.Abs(strikes[roundCounter - 1].drawX - strikes[roundCounter - 3].drawX) > ((gridw[persistence.weaponSelected] * 2))) || (Mathf.Abs(strikes[roundCounter - 1].drawY - strikes[roundCounter - 2].drawY) > ((gridh[persistence.weaponSelected] * 2)) && Mathf.Abs(strikes[roundCounter - 1].drawY - strikes[roundCounter - 3].drawY) > ((gridh[persistence.weaponSelected] * 2)))) {
            strikes[roundCounter - 1].flyer = true;
        } else {
            strikes[roundCounter - 1].flyer = false;
        }
    }

    /// <summary>
    /// -1 matches no real finger id.
    /// </summary>
    private void ResetControlState() {
        // From here, wait for a non-ended touch
        state = ControlState.WaitingForFirstTouch;
        // Clearing both ids keeps a later touch from matching a finger from the last gesture.
        fingerDown[0] = -1;
        fingerDown[1] = -1;
    }

    /// <summary>
    /// Center of the three strikes ending at index endRC - 1. Any nonzero flyer count takes the
    /// two-point branch, averaging b1 and b2 as picked by the skip loop.
    /// </summary>
    public Vector2 getTriangulation(int endRC) {
        int flyerC = 0;

        Bullet b1 = new Bullet();
        Bullet b2 = new Bullet();
        Bullet b3 = new Bullet();

        for (int i = 1; i < 4; i++) {
            if (strikes[endRC - i].flyer) {
                flyerC++;
            } else if (i - flyerC == 1) {
                b1 = strikes[endRC - i];
            } else if (i - flyerC == 2) {
                b2 = strikes[endRC - i];
            } else if (i - flyerC == 3) {
                b3 = strikes[endRC - i];
            }
        }

        if (flyerC == 0) {
            return new Vector2((b1.drawX + b2.drawX + b3.drawX) / 3, (b1.drawY + b2.drawY + b3.drawY) / 3);
        } else {
            return new Vector2((b1.drawX + b2.drawX) / 2, (b1.drawY + b2.drawY) / 2);
        }
    }

    public bool closeSet(int rc) {
        // Tolerance is the diagonal of a 2 by 2 cell box: with gridw 30 and gridh 40 it is
        // sqrt(60² + 80²) = 100.
        float tol = new Vector2(2 * gridw[persistence.weaponSelected], 2 * gridh[persistence.weaponSelected]).magnitude;

        Vector2 v1 = getTriangulation(3);
        Vector2 v2 = getTriangulation(6);

        // For 9, the third center must be within tolerance of each of the first two; the first two
        // are not compared again here.
        if (rc == 9) {
            Vector2 v3 = getTriangulation(9);
            if ((v1 - v3).magnitude > tol) {
                return false;
            }
            if ((v2 - v3).magnitude > tol) {
                return false;
            }
            return true;
        } else {
            // For other counts (6 here) the first two centers must be strictly closer than the
            // tolerance.
            if ((v1 - v2).magnitude < tol) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// Starts a new run within this screen: the start panel, firstCalc 9, an identity view, a
    /// closed side bar with empty slots and a new session. Old strikes stay in the array but are
    /// hidden, because drawing loops only to roundCounter, now 0. block stays 1 until the start
    /// panel is closed.
    /// </summary>
    public void resetter() {
        showInstr = 1;
        firstCalc = 9;
        justZeroed = true;
        roundCounter = 0;
        block = 1;
        tRotation = Quaternion.Euler(0, 0, 0);
        tOffset = new Vector3(0, 0, 0);
        tScale = new Vector3(1, 1, 1);
        tutorialCnt = -1;
        popUpInfo.popUpStatus = false;
        sideBar.sideBarStatus = "closed";
        sideBar.directions = new Directions[8];
        persistence.thisSession = new Session(System.DateTime.Now.ToString("MM/dd/yyyy HH:mm"), persistence.weaponSelected, persistence.attachSelected);
        ResetControlState();
    }
}
