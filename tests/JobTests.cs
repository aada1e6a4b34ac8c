/*
 * Drives each user-facing job end to end through Play, which types host commands into Game.Run on
 * a fresh data folder and fails on any script exception written to stderr. A tap X Y is one press
 * frame and one release frame at that top-left screen point, then half a second of frames.
 * Assertions match lines of the last repaint pass, where each drawn item is printed with its
 * on-screen rect.
 */
using System.IO;
using UnityEngine;
using Xunit;

// One test for each thing the app offers its user, driven as a user drives the example.
public class JobTests {
	/// <summary>
	/// The corrections expected from six shots at 450 200, which is 50 px right of and 40 px above
	/// the screen centre 400 240.
	/// </summary>
	const string Windage6 = "label \"Turn Windage Knob 6 clicks in the counter-clockwise direction.\"";
	const string FrontSight2 = "label \"Turn Front Sight Post 2 times in the counter-clockwise direction.\"";

	[Fact]
	public void StartMakesTheHistoryAndOpensWeaponSelect () {
		string screen = Play.Start();
		Assert.StartsWith("level weaponSelect\n", screen);
		// This button spans x 167 to 199 and y 185 to 463, so the tap 183 324 used below lands
		// inside it.
		Assert.Contains("button \"\" [M16 Select] 167,185 32x278", screen);
		Assert.Equal(5, Play.Count(screen, " Select] "));
		Assert.Contains("button \"\" [Records Button] 672,62 133x233", screen);
		Assert.True(File.Exists(Path.Combine(Play.Data, "History.xml")));
	}

	[Fact]
	public void ChooseAWeaponWithBackOrConfirm () {
		Play.Start();
		// GUI.Button fires in the release frame's event pass; the mouse position then still holds
		// the tap point, because Input.Next moves it only while something is held.
		Assert.Contains("label \"Choose M16?\"", Play.Run("tap 183 324"));
		Assert.DoesNotContain("Choose M16?", Play.Run("tap 166 412"));
		string screen = Play.Run("tap 183 324", "tap 634 412");
		Assert.Contains("label \"M16 with Iron Sights\" [Weapon Select Banner]", screen);
		Assert.Contains("button \"\" [ACOG]", screen);
	}

	[Fact]
	public void ConfirmedSightsLoadTheTarget () {
		Play.Start();
		// After the weapon and sights are confirmed, 562 384 starts loading: half a second later
		// the loadingBar placeholders show, and wait 1 runs 30 more frames, after which the
		// printed level is the target.
		string loading = Play.Run("tap 183 324", "tap 634 412", "tap 634 412", "tap 562 384");
		Assert.Contains("texture loadingBar[", loading);
		string target = Play.Run("wait 1");
		Assert.StartsWith("level M16ZeroTarget\n", target);
		Assert.Contains("label \"To begin zeroing your weapon, set your rear elevation knob to 1 click counter-clockwise past 8/3.\"", target);
	}

	[Fact]
	public void TutorialHasNinePagesForwardBackAndClose () {
		Play.Start();
		Play.Run(Play.ToM16Target);
		// Pages are the placeholders Place puts in a null Texture2D[] field, ten of them, named
		// tutorial[0] to tutorial[9]; only 0 to 8 are reached.
		Assert.Contains("texture tutorial[0] ", Play.Run("tap 304 240"));
		for (int page = 1; page < 9; page++) {
			Assert.Contains("texture tutorial[" + page + "] ", Play.Run("tap 715 410"));
		}
		// Forward on page 8 shows tutorialForwardIA rather than a tenth page, and one back then
		// lands on page 7, so the extra forward left page 8 in place.
		Assert.Contains("texture tutorialForwardIA", Play.Run("tap 715 410"));
		Assert.Contains("texture tutorial[7] ", Play.Run("tap 85 410"));
		string closed = Play.Run("tap 388 410");
		Assert.DoesNotContain("texture tutorial", closed);
		Assert.Contains("[Tutorial Start]", closed);
		Assert.DoesNotContain("[Tutorial Start]", Play.Run("tap 144 108"));
	}

	[Fact]
	public void TwoGroupsGiveWindageClicksAndFrontSightTurns () {
		Play.Target();
		Assert.DoesNotContain("Turn Windage", Play.Taps("450 200", 3));
		string screen = Play.Taps("450 200", 3);
		Assert.Contains(Windage6, screen);
		Assert.Contains(FrontSight2, screen);
		Assert.Equal(6, Play.Count(screen, "[Bullet]"));
		Assert.Contains("label \"\" [shotGroup1] 422,165 56x56", screen);
	}

	[Fact]
	public void CalcHidesAndShowsEditMovesShotsUndoRemovesOne () {
		Play.Target();
		Play.Taps("450 200", 6);
		// 35 83 toggles the corrections: the first tap hides them, the second shows them again.
		Assert.DoesNotContain("Turn Windage", Play.Run("tap 35 83"));
		Assert.Contains(Windage6, Play.Run("tap 35 83"));
		Assert.Contains("texture ZeroTargetTexture[1] -500,-160 1600x960", Play.Run("tap 35 168"));
		// A 60 px drag runs as six 10 px frames; in edit view the group label is 112x112, twice
		// the 56x56 drawn unzoomed.
		Assert.Contains("label \"\" [shotGroup1] 344,230 112x112", Play.Run("drag 400 240 400 300"));
		string recalculated = Play.Run("tap 35 168");
		Assert.Contains("texture ZeroTargetTexture[1] 0,0 800x480", recalculated);
		Assert.Contains("label \"Turn Front Sight Post 1 times in the counter-clockwise direction.\"", recalculated);
		string undone = Play.Run("tap 35 253");
		Assert.Equal(5, Play.Count(undone, "[Bullet]"));
		Assert.DoesNotContain("Turn Windage", undone);
	}

	[Fact]
	public void HistorySideBarShowsEachGroupsCorrections () {
		Play.Target();
		Play.Taps("450 200", 6);
		string open = Play.Run("tap 771 240");
		Assert.Contains("label \"6\" [History Text]", open);
		Assert.Contains("label \"2\" [History Text]", open);
		// With the corrections hidden, the close button's part over the target plots no shot.
		string closed = Play.Run("tap 35 83", "tap 635 404");
		Assert.DoesNotContain("[History Text]", closed);
		Assert.Contains("[History Open]", closed);
		Assert.Equal(6, Play.Count(closed, "[Bullet]"));
	}

	[Fact]
	public void PinchZoomsAndSlidePansOnAndroid () {
		Play.Target();
		// The two touches start 100 px apart about 400 240 and spread to 200 px over ten frames;
		// there are touches at all only because Play.Target defaults to Android.
		Assert.Contains("texture ZeroTargetTexture[1] -266.6667,-160.00003 1333.3335x800", Play.Run("pinch 400 240 100 200"));
		// The texture moves by exactly the finger's -100,-40, and neither gesture plotted a shot.
		string panned = Play.Run("drag 400 240 300 200");
		Assert.Contains("texture ZeroTargetTexture[1] -366.6667,-200.00003 1333.3334x800", panned);
		Assert.Equal(0, Play.Count(panned, "[Bullet]"));
	}

	[Fact]
	public void WheelZoomsAndDragPansOnDesktop () {
		Play.Target(true);
		Assert.Contains("texture ZeroTargetTexture[1] -99.99991,-119.999886 999.99976x599.9999", Play.Run("wheel 400 240 5"));
		Assert.Contains("texture ZeroTargetTexture[1] -199.99982,-119.999886 999.9998x599.9999", Play.Run("drag 400 240 300 200"));
		string unzoomed = Play.Run("wheel 400 240 -5");
		Assert.Contains("texture ZeroTargetTexture[1] 0,0 800x480", unzoomed);
		Assert.Equal(0, Play.Count(unzoomed, "[Bullet]"));
		// A plotted shot is a 28x28 Bullet button centred on the tap: 436+14 and 186+14 give
		// 450,200.
		Assert.Contains("button \"\" [Bullet] 436,186 28x28", Play.Run("tap 450 200"));
	}

	[Fact]
	public void PauseThenResumeResetOrQuit () {
		Play.Target();
		// back is one frame in which GetKeyUp reports true, which opens the pause screen.
		Assert.Contains("[Pause Resume Button]", Play.Run("back"));
		string resumed = Play.Run("tap 562 140", "tap 450 200");
		Assert.DoesNotContain("[Pause Resume Button]", resumed);
		Assert.Equal(1, Play.Count(resumed, "[Bullet]"));
		Assert.Contains("[Pause Reset Button]", Play.Run("pause"));
		string reset = Play.Run("tap 562 240");
		Assert.Contains("label \"To begin zeroing", reset);
		Assert.Equal(0, Play.Count(reset, "[Bullet]"));
		Play.Run("tap 144 108", "back");
		Assert.StartsWith("level weaponSelect\n", Play.Run("tap 562 340"));
	}

	[Fact]
	public void SaveAppendsTheSessionToHistory () {
		Play.Target();
		Play.Taps("450 200", 6);
		// 312 401 saves; History.xml then ends with windage 6 and the two counter-clockwise front
		// sight turns stored as -2.
		Play.Run("tap 312 401");
		Assert.StartsWith("level weaponSelect\n", Play.Run("wait 1"));
		Assert.Contains("<system>1</system>\n<attachment>0</attachment>\n<rounds>1</rounds>\n<round>\n<windage>6</windage>\n<elevation>-2</elevation>\n<valid>1</valid>\n</round>\n</session>", Play.History);
	}

	[Fact]
	public void RecordsListPastSessionsAndShowTheirClicks () {
		Play.Start(false, " \n<session>\n<date>01/02/2026 10:00</date>\n<system>1</system>\n<attachment>0</attachment>\n<rounds>1</rounds>\n"
			+ "<round>\n<windage>6</windage>\n<elevation>-2</elevation>\n<valid>1</valid>\n</round>\n</session>\n");
		// 738 178 lies in the Records Button rect 672,62 133x233, and the row spans x 193.5 to
		// 408.5 and y 84 to 122, so 301 103 picks it.
		Assert.Contains("button \"M16 with Iron Sights\\n01/02/2026 10:00\" [Record Style 0] 193.5,84 215x38", Play.Run("tap 738 178"));
		string picked = Play.Run("tap 301 103");
		Assert.Contains("label \"6 clicks counter-clockwise\" [Records Text]", picked);
		Assert.Contains("label \"2 clicks counter-clockwise\" [Records Text]", picked);
		Assert.DoesNotContain("[Records Text]", Play.Run("tap 144 106"));
	}

	[Fact]
	public void BackClosesDialogsStepsBackAndQuits () {
		Play.Start();
		Play.Run("tap 183 324", "tap 634 412", "tap 634 412");
		string screen = Play.Run("back");
		Assert.DoesNotContain("Zero with Iron Sights?", screen);
		Assert.Contains("label \"M16 with Iron Sights\"", screen);
		Assert.Contains("label \"Weapon Select\"", Play.Run("back"));
		Play.Run("tap 183 324");
		Assert.DoesNotContain("Choose M16?", Play.Run("back"));
		Play.Run("tap 738 178");
		Assert.DoesNotContain("[Records Text]", Play.Run("back"));
		Assert.False(Engine.Quitting);
		// One more back on weapon select, with nothing open, sets Engine.Quitting.
		Play.Run("back");
		Assert.True(Engine.Quitting);
	}
}
