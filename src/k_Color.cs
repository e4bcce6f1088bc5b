/*
 * Maps a value from 0 to 1 onto evenly spaced colors, blending linearly between neighbours.
 */
using UnityEngine;

public class K_Color{

	private Color[] mColor;
	private int mLength;
	private float mColorLengthCoe;
	
	public K_Color (Color[] color)
	{
		this.mColor = color;
			
		this.mLength = this.mColor.Length - 1;
		// Each segment spans 1/(n-1); with three colors that is 0.5.
		this.mColorLengthCoe = 1.0f / this.mLength ;
	}
	
	// Gets the color based on the value (Value must be between the minimum and maximum boundaries)
	public Color GetColor(float value)
	{
		for(int i=0 ; i<this.mColor.Length ; i++)
		{
			if ( value < this.mColorLengthCoe * (i+1) && i < this.mColor.Length - 1)
			{
				Vector3 colorA = new Vector3(this.mColor[i].r ,this.mColor[i].g,this.mColor[i].b);
				Vector3 colorB = new Vector3(this.mColor[i+1].r ,this.mColor[i+1].g,this.mColor[i+1].b);
				// Rescales the value within segment i to 0..1; with three colors, 0.75 lands in
				// segment 1 at t 0.5.
				Vector3 color = Vector3.Lerp(colorA,colorB, (value -  (this.mColorLengthCoe * i))  * this.mLength);
				return new Color(color.x,color.y,color.z );
			}
		}
		
		// Values of 1 or more reach here and get the last color.
		return this.mColor[this.mColor.Length - 1];
	}
}
