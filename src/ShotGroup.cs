/*
 * Holds a numbered group's draw position, size and validity; it starts at (4000, 4000) with size
 * 128 until setGroup overwrites all four values.
 */
using UnityEngine;

public class ShotGroup {

	public int groupnum;
	public float drawX, drawY, drawWH;
	public bool valid;
	
	public ShotGroup (int gnum)
	{
		groupnum = gnum;
		drawX = 4000f;
		drawY = 4000f;
		drawWH = 128f;
		valid = true;
	}
	
	public void setGroup(float xval, float yval, float whval, bool vld)
	{
		drawX = xval;
		drawY = yval;
		drawWH = whval;
		valid = vld;
	}

}
