// Stand-in for the install-tracking plug-in (MATSDK.MATBinding): nothing is sent; each call is printed.
using UnityEngine;

namespace MATSDK
{
	public static class MATBinding
	{
		public static void Init(string advertiserId, string conversionKey)
		{
			Engine.Log("tracking: MAT init advertiser=" + advertiserId + " key=" + conversionKey);
		}

		public static void MeasureSession()
		{
			Engine.Log("tracking: MAT measure session");
		}
	}
}
