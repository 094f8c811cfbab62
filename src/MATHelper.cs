/*
 * Starts MAT SDK tracking with an advertiser ID and a conversion key, then measures a session.
 */
using UnityEngine;
using MATSDK;

public class MATHelper
{
	public static void InititaliseTracking()
	{
		MATSDK.MATBinding.Init("YOUR_MAT_ADVERTISER_ID", "YOUR_MAT_CONVERSION_KEY");
		MATBinding.MeasureSession();
	}
}
