/*
 * Stores a marker's draw position and size (28 by default) plus edit and flyer flags; continueDrag
 * moves it to new coordinates.
 */
using UnityEngine;

public class Bullet {
	public float drawWH;
	public bool editmode;
	public bool curedit;
	public bool flyer;
	public float drawX;
	public float drawY;

	public Bullet (){}

	public Bullet (float xval, float yval)
	{
		drawWH = 28;
		drawX = xval;
		drawY = yval;
		curedit = false;
		editmode = false;
		flyer = false;
	}

	public void continueDrag(float xval, float yval)
	{
		drawX = xval;
		drawY = yval;
	}
}
