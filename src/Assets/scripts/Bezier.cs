using UnityEngine;

public class Bezier
{
	// wraps an angle in degrees into -180..180
	public static float fixAngle(float inAngle)
	{
		float outAngle = inAngle % 360.0f;
		if(outAngle > 180.0f)
		{
			outAngle -= 360.0f;
		}
		if(outAngle < -180.0f)
		{
			outAngle += 360.0f;
		}
		return outAngle;
	}
	
	// no level of this game makes a curve, so there are none to drop
	public static void clearBeziers()
	{
	}
}
