/*
 * Scrolls the weaponSelect component's scrollPos.y with one finger dragged inside a rectangle
 * built from its recordsGroup and recordsScroll, then lets a flick keep scrolling and fade out
 * once no single touch remains. The selected field acts as a flag: a move sets it to -1, and only
 * then does a release start inertia.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUITouchScroll : MonoBehaviour 
{
    private const float inertiaDuration = 0.5f;
    public GUIStyle rowSelectedStyle;
    private float scrollVelocity = 0;
    private float timeTouchPhaseEnded = 0;
    private float previousDelta = 0;
    private Vector2 previousLocation;
    public int selected = -1, numRows;
    public Vector2 rowSize;
    public Vector2 windowMargin;
    public Vector2 listMargin;

    private Rect windowRect;
	private weaponSelect weaponselect;
	private Rect sideBarAdjust;
	
    void Start () 
    {
 		weaponselect = GetComponent("weaponSelect") as weaponSelect;
		sideBarAdjust = new Rect(0, 0, 0, 0);
    }
   
    void Update()
    {
		// Start leaves x at zero, so the rectangle is built on the first frame, and it is rebuilt
		// every frame while the summed x stays zero.
		if(sideBarAdjust.x == 0){
			sideBarAdjust = new Rect(weaponselect.recordsGroup.x + weaponselect.recordsScroll.x, 
									weaponselect.recordsGroup.y + weaponselect.recordsScroll.y,
									weaponselect.recordsScroll.width, weaponselect.recordsScroll.height);
		}
        if(Input.touchCount != 1)
        {
			selected = 1;
            if(scrollVelocity != 0.0f)
            {
                // Velocity fades linearly: 0.25 s after release t is 0.5 and the frame moves at
                // half of scrollVelocity, reaching zero at t of 1.
                float t = (Time.time - timeTouchPhaseEnded) / inertiaDuration;
                float frameVelocity = Mathf.Lerp(scrollVelocity, 0, t);
                weaponselect.scrollPos.y += frameVelocity * Time.deltaTime;

                if(t >= 1.0f)
                    scrollVelocity = 0.0f;
            }
        }
        else
        {
            Touch touch = Input.touches[0];
			
			if(sideBarAdjust.Contains(touch.position))
			{            
				if(touch.phase == TouchPhase.Began)
				{
					selected = 1;
					previousDelta = 0;
					scrollVelocity = 0;
					previousLocation = touch.position;
				}
				
				else if(touch.phase == TouchPhase.Canceled)
				{
					selected = -1;
					previousDelta = 0;
				}
				
				else if(touch.phase == TouchPhase.Moved)
				{
					selected = -1;
					previousDelta = touch.position.y - previousLocation.y;
					previousLocation = touch.position;
					weaponselect.scrollPos.y += previousDelta;
				}
				
				else if(touch.phase == TouchPhase.Ended && selected == -1)
				{
					// A last move under 10 pixels ends the drag without inertia.
					if(Mathf.Abs(previousDelta) >= 10)
						scrollVelocity = previousDelta / Mathf.Abs(touch.deltaTime);
	
					timeTouchPhaseEnded = Time.time;
				}
			}
        }
    }
}
