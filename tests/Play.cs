using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game through the example's scenes with the commands a user types; a script's
// exception (which the engine writes to stderr) fails the test.
static class Play {
	public static string Data;
	/// <summary>
	/// Replaced on every restart, so earlier output never fails a later test.
	/// </summary>
	static StringWriter errors;

	public static string Start (bool desktop = false, string history = null) {
		// Each start gets its own folder, so tests never share a History.xml; the static state is
		// why parallel runs are off.
		Data = Path.Combine(Path.GetTempPath(), "zero-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Data);
		if (history != null) {
			File.WriteAllText(Path.Combine(Data, "History.xml"), history);
		}
		return Restart(desktop);
	}

	// Started again on the same data folder.
	public static string Restart (bool desktop = false) {
		errors = new StringWriter();
		// Script exceptions reach stderr, so any output here fails the next assertion.
		Console.SetError(errors);
		Game.Start(desktop, Data);
		Assert.Equal("", errors.ToString());
		return Engine.Printed();
	}

	public static string Run (params string[] commands) {
		// With no commands, returns the current screen unchanged.
		string screen = Engine.Printed();
		foreach (string command in commands) {
			screen = Game.Run(command);
		}
		Assert.Equal("", errors.ToString());
		return screen;
	}

	// From weapon select to the target of an M16 with iron sights, the instructions showing.
	public static readonly string[] ToM16Target = { "tap 183 324", "tap 634 412", "tap 634 412", "tap 562 384", "wait 1" };

	// An M16 with iron sights on the target, the instructions closed.
	public static string Target (bool desktop = false) {
		Start(desktop);
		Run(ToM16Target);
		return Run("tap 144 108");
	}

	public static string Taps (string point, int count) {
		return Run(Enumerable.Repeat("tap " + point, count).ToArray());
	}

	public static string History { get { return File.ReadAllText(Path.Combine(Data, "History.xml")); } }

	public static int Count (string screen, string text) {
		// Counts matching lines, not occurrences, so a line matching twice counts once.
		return screen.Split('\n').Count(line => line.Contains(text));
	}
}
