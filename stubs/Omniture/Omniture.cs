// Stand-in for the analytics wrapper (Omniture): nothing is sent; each tracked state is printed with its context.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Omniture
{
	public static void SetDebugLogging(bool on)
	{
		Engine.Log("tracking: Omniture debug logging " + (on ? "on" : "off"));
	}

	public static void TrackState(string state, Dictionary<string, string> context)
	{
		string extra = context == null ? "" : " " + string.Join(", ", context.Select(p => p.Key + "=" + p.Value));
		Engine.Log("tracking: Omniture state " + state + extra);
	}
}
