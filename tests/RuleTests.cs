/*
 * Pins the rules under the jobs: XMLParser and Session are called directly, while the correction
 * arithmetic, group validity, flyers, attachments, exits and the records list are driven through
 * Play as the jobs are. Points are top-left screen points on the 800x480 screen, where six shots
 * at its centre 400 240 need no turn.
 */
using System.Linq;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests {
	[Fact]
	public void ParserReadsSessionsAfterTheHeaderWithValidAndInvalidRounds () {
		// The header line before the first session is skipped, a valid of 1 or 0 reads as true or
		// false, and a session with zero rounds still parses.
		Session[] sessions = new XMLParser().ParseString("<?xml version=\"1.0\"?>\n"
			+ "<session><date>01/02/2026 10:00</date><system>1</system><attachment>0</attachment><rounds>2</rounds>"
			+ "<round><windage>6</windage><elevation>-2</elevation><valid>1</valid></round>"
			+ "<round><windage>-3</windage><elevation>1</elevation><valid>0</valid></round></session>\n"
			+ "<session><date>01/03/2026 11:00</date><system>5</system><attachment>2</attachment><rounds>0</rounds></session>");
		Assert.Equal(2, sessions.Length);
		Assert.Equal("01/02/2026 10:00", sessions[0].date);
		Assert.Equal(new[] { 6, -3 }, sessions[0].windage);
		Assert.Equal(new[] { -2, 1 }, sessions[0].elevation);
		Assert.Equal(new[] { true, false }, sessions[0].valid);
		Assert.Equal(5, sessions[1].system);
		Assert.Equal(2, sessions[1].attachment);
		Assert.Equal(0, sessions[1].rounds);
	}

	[Fact]
	public void SessionStoresClockwiseWindageAndCounterClockwiseFrontSightNegative () {
		Session session = new Session("01/02/2026 10:00", 1, 0);
		// Clockwise windage and counter-clockwise front sight come out negative: 4 clockwise gives
		// -4 and 3 counter-clockwise gives -3; the fifth argument becomes the round's valid flag.
		session.addRound(new Directions(4, "clockwise", 3, "counter-clockwise", true, false));
		session.addRound(new Directions(2, "counter-clockwise", 1, "clockwise", false, false));
		Assert.Equal(new[] { -4, 2 }, session.windage.Take(2));
		Assert.Equal(new[] { -3, 1 }, session.elevation.Take(2));
		Assert.Equal(new[] { true, false }, session.valid.Take(2));
		// Three removes after two rounds leave the count at zero, not below.
		session.removeRound();
		session.removeRound();
		session.removeRound();
		Assert.Equal(0, session.rounds);
	}

	// Three shots twice at a point: the average is rounded away from zero past the half only.
	[Theory]
	[InlineData("412 275", "Turn Windage Knob 1 clicks in the counter-clockwise direction.", "Turn Front Sight Post 1 times in the clockwise direction.")]
	[InlineData("413 276", "Turn Windage Knob 2 clicks in the counter-clockwise direction.", "Turn Front Sight Post 2 times in the clockwise direction.")]
	[InlineData("388 205", "Turn Windage Knob 1 clicks in the clockwise direction.", "Turn Front Sight Post 1 times in the counter-clockwise direction.")]
	[InlineData("387 204", "Turn Windage Knob 2 clicks in the clockwise direction.", "Turn Front Sight Post 2 times in the counter-clockwise direction.")]
	public void AverageRoundsEitherSideOfTheHalfForBothSigns (string point, string windage, string frontSight) {
		// The four points mirror each other about 400 240: 12,35 px off gives one turn and 13,36
		// px off gives two, and the directions flip with the side.
		Play.Target();
		string screen = Play.Taps(point, 6);
		Assert.Contains("label \"" + windage + "\"", screen);
		Assert.Contains("label \"" + frontSight + "\"", screen);
	}

	[Fact]
	public void GroupsTooFarApartAtSixWaitForANinthRoundThatJoinsThem () {
		Play.Target();
		Play.Taps("370 240", 3);
		// Groups at 370 and 440 lie 70 px apart; the third group at 405 joins them, and the nine
		// shots average 405,240: one windage click, no front sight turn.
		Assert.DoesNotContain("[Directions Text]", Play.Taps("440 240", 3));
		string screen = Play.Taps("405 240", 3);
		Assert.Contains("label \"Turn Windage Knob 1 clicks in the counter-clockwise direction.\"", screen);
		Assert.Contains("label \"Your Front Sight Post is properly set.\"", screen);
	}

	[Fact]
	public void ThreeGroupsFarApartAreInvalidAndMarkedXInTheHistory () {
		Play.Target();
		Play.Taps("300 240", 3);
		Play.Taps("500 240", 3);
		// Groups at 300 240, 500 240 and 400 400 are invalid, and the history side bar shows X
		// instead of click counts.
		Assert.Contains("label \"Your shot group creates an invalid calculation.  Please see your Weapons instructor.\"", Play.Taps("400 400", 3));
		Assert.Contains("label \"X\" [X Text]", Play.Run("tap 771 240"));
	}

	// The corrections of an earlier group must not stand in for an invalid one.
	[Fact]
	public void AGroupMadeInvalidAfterAResetOrByAnEditIsReportedInvalid () {
		string invalid = "label \"Your shot group creates an invalid calculation.  Please see your Weapons instructor.\"";
		Play.Target();
		Play.Taps("450 200", 6);
		// 144 366 resets the target and 144 108 closes the intro, so the earlier valid group's
		// corrections exist before the invalid groups.
		Play.Run("tap 144 366", "tap 144 108");
		Play.Taps("300 240", 3);
		Play.Taps("500 240", 3);
		Assert.Contains(invalid, Play.Taps("400 400", 3));

		Play.Target();
		Play.Taps("370 240", 3);
		Play.Taps("440 240", 3);
		Play.Taps("405 240", 3);
		// Edit, a 210 px drag down (21 frames) and recalculate move the joined groups apart until
		// invalid.
		Assert.Contains(invalid, Play.Run("tap 35 168", "drag 400 240 400 450", "tap 35 168"));
	}

	[Fact]
	public void AFlyerIsDrawnApartAndLeftOutOfTheCorrections () {
		Play.Target();
		Play.Taps("450 200", 5);
		string screen = Play.Run("tap 450 350");
		// The flyer is a BulletFlyer button centred on 450 350, and the front sight turns match
		// those of six shots at 450 200, so it is left out.
		Assert.Contains("button \"\" [BulletFlyer] 436,336 28x28", screen);
		Assert.Equal(5, Play.Count(screen, "[Bullet]"));
		Assert.Contains("label \"Turn Front Sight Post 2 times in the counter-clockwise direction.\"", screen);

		// A later group with a flyer, its other two shots left of centre.
		Play.Target();
		Play.Taps("350 240", 6);
		Play.Run("tap 35 83", "tap 350 240", "tap 350 240");
		Assert.Contains("label \"Turn Windage Knob 6 clicks in the clockwise direction.\"", Play.Run("tap 450 240"));
	}

	[Fact]
	public void NothingLeftToTurnShowsTheZeroedScreen () {
		Play.Target();
		Assert.Contains("label \"You have zeroed your weapon.  Set your rear elevation knob back to 8/3.\" [Intro Text]", Play.Taps("400 240", 6));
	}

	[Fact]
	public void AttachmentsAskByNameAndTheSawHasOnlyIronSights () {
		Play.Start();
		Play.Run("tap 183 324", "tap 634 412");
		// 289 136 and 401 212 are the ACOG and CQC buttons; on the SAW both are drawn as labels,
		// so they cannot be tapped.
		Assert.Contains("label \"Zero with ACOG attached?\"", Play.Run("tap 289 136"));
		Play.Run("back");
		Assert.Contains("label \"Zero with CQC attached?\"", Play.Run("tap 401 212"));
		Play.Run("back", "back");
		string saw = Play.Run("tap 515 329", "tap 634 412");
		Assert.Contains("label \"\" [ACOG IA]", saw);
		Assert.Contains("label \"\" [CQC IA]", saw);
	}

	[Fact]
	public void TheSawAsksTheSideAndEitherSideOpensTheTarget () {
		// Right, then Left, which is then zeroed.
		foreach (string side in new[] { "tap 395 384", "tap 228 384" }) {
			Play.Start();
			Assert.Contains("label \"Which side are you zeroing with?\"", Play.Run("tap 515 329", "tap 634 412", "tap 634 412", "tap 562 384"));
			Assert.DoesNotContain("Which side", Play.Run("back"));
			Play.Run("tap 634 412", "tap 562 384", side);
			string opening = Play.Run("wait 1");
			Assert.Contains("texture ZeroTargetTexture[5] 0,0 800x480", opening);
			Assert.Contains(opening.Split('\n'), line => line.StartsWith("label \"To mechanically zero your m249 SAW:") && line.Contains("[Intro Text]"));
		}
		// After the loop the Left run is still loaded; six shots at 286 345 give the zeroed
		// message without the SAW intro.
		Play.Run("tap 144 108");
		string zeroed = Play.Taps("286 345", 6);
		Assert.Contains("label \"You have zeroed your weapon.\" [Intro Text]", zeroed);
		Assert.DoesNotContain("To mechanically zero", zeroed);
	}

	[Fact]
	public void ExitWithoutSavingResetAndQuitLeaveTheHistoryAsItWas () {
		Play.Target();
		Play.Taps("450 200", 6);
		// 144 366 resets; later 562 401 exits without saving and 35 445 quits, each reaching
		// weapon select after a second.
		string reset = Play.Run("tap 144 366");
		Assert.Equal(0, Play.Count(reset, "[Bullet]"));
		Assert.Contains("[Tutorial Start]", reset);
		Play.Run("tap 144 108");
		Play.Taps("450 200", 6);
		Play.Run("tap 562 401");
		Assert.StartsWith("level weaponSelect\n", Play.Run("wait 1"));
		Play.Run(Play.ToM16Target);
		Play.Run("tap 35 445");
		Assert.StartsWith("level weaponSelect\n", Play.Run("wait 1"));
		// The history is still only the space and newline the app wrote on start.
		Assert.Equal(" \n", Play.History);
	}

	[Fact]
	public void BackOnThePauseScreenLeavesTheTargetUnpaused () {
		Play.Target();
		// The first back opens the pause screen, the second leaves for weapon select; the next
		// target must not start paused.
		Play.Run("back", "back");
		Assert.StartsWith("level weaponSelect\n", Play.Run("wait 1"));
		Play.Run(Play.ToM16Target);
		Assert.DoesNotContain("[Pause Resume Button]", Play.Run("tap 144 108"));
	}

	[Fact]
	public void ASavedSessionIsReadBackAfterARestart () {
		Play.Target();
		Play.Taps("450 200", 6);
		Play.Run("tap 312 401", "wait 1");
		// Game.Start again on the same data folder, so the list below is read from the saved
		// History.xml.
		Play.Restart();
		string list = Play.Run("tap 738 178");
		Assert.Contains("button \"M16 with Iron Sights\\n", list);
		Assert.Contains("label \"6 clicks counter-clockwise\"", Play.Run("tap 301 103"));
	}

	/// <summary>
	/// Ten sessions dated 01/01 to 01/10, the i-th with windage i, after the same leading line a
	/// fresh history holds.
	/// </summary>
	static string TenSessions () {
		string history = " \n";
		for (int i = 1; i <= 10; i++) {
			history += "<session>\n<date>01/" + i.ToString("00") + "/2026 10:00</date>\n<system>1</system>\n<attachment>0</attachment>\n<rounds>1</rounds>\n"
				+ "<round>\n<windage>" + i + "</windage>\n<elevation>-2</elevation>\n<valid>1</valid>\n</round>\n</session>\n";
		}
		return history;
	}

	[Fact]
	public void ADragScrollsTheRecordsAndTheyGoOnMovingAfterTheFingerLifts () {
		Play.Start(false, TenSessions());
		Assert.Contains("01/10/2026 10:00\" [Record Style 1] 193.5,84 ", Play.Run("tap 738 178"));
		// The drag is 20 px, two 10 px frames; half a second after release 01/09 sits at y 60 and
		// no record was picked.
		string scrolled = Play.Run("drag 301 300 301 280");
		Assert.Contains("01/09/2026 10:00\" [Record Style 0] 193.5,60 ", scrolled);
		Assert.DoesNotContain("[Records Text]", scrolled);
	}

	[Fact]
	public void AClickPicksARecordOnTheDesktop () {
		// On the desktop Input lists no touches, so picking rests on the mouse button; 301 103
		// hits the first row, which is 01/10 with 10 clicks.
		Play.Start(true, TenSessions());
		Play.Run("tap 738 178");
		Assert.Contains("label \"10 clicks counter-clockwise\"", Play.Run("tap 301 103"));
	}
}
