/*
 * A serializable record of windage and front-sight click counts, each with a direction string,
 * plus valid and zeroed flags.
 */
using UnityEngine;

[System.Serializable]
public class Directions {
	
	public int windageNum, frontSightNum;
	public string windageDir, frontSightDir;
	public bool valid, zeroed;
		
	public Directions (int wnum, string wdir, int fsnum, string fsdir, bool vld, bool zrd)
	{
		windageNum = wnum;
		windageDir = wdir;
		frontSightNum = fsnum;
		frontSightDir = fsdir;
		valid = vld;
		zeroed = zrd;

	}
}
