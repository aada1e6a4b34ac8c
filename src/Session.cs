/*
 * Records one zeroing session: date, system and attachment codes, and up to eight rounds of signed
 * windage and elevation adjustments with their validity flags.
 */
using UnityEngine;

[System.Serializable]
public class Session {
	
	public string date;
	public int system, attachment, rounds;
	public int[] windage, elevation;
	public bool[] valid;
	
	public Session(string _date, int _system, int _attachment)
	{
		date = _date;
		system = _system;
		attachment = _attachment;
		rounds = 0;
		windage = new int [8];
		elevation = new int [8];
		valid = new bool [8];
	}
	
	
	public void addRounds (int _rounds, int[] _windage, int[] _elevation, bool[] _valid)
	{
		rounds = _rounds;
		windage = _windage;
		elevation = _elevation;
		valid = _valid;
	}
	
	/// <summary>
	/// Clockwise windage and counter-clockwise front sight are stored as negative values, so 3
	/// clockwise becomes -3; any other string keeps the count positive. The constructor's arrays
	/// hold eight slots, so a ninth call throws IndexOutOfRangeException.
	/// </summary>
	public void addRound (Directions directions)
	{
		rounds++;
		valid[rounds-1] = directions.valid;
		if(directions.windageDir == "clockwise")
		{
			windage[rounds-1] = directions.windageNum * -1;
		}
		else
		{
			windage[rounds-1] = directions.windageNum;   
		} 
		if(directions.frontSightDir == "counter-clockwise")
		{
			elevation[rounds-1] = directions.frontSightNum * -1;
		}
		else
		{
			elevation[rounds-1] = directions.frontSightNum;
		}
	}

	public void removeRound ()
	{
		if(rounds > 0)
			rounds--;
	}
	
}
