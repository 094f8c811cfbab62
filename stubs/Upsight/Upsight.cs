// Stand-in for the analytics and billboard plug-in (Upsight): nothing is sent or shown; each call is printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Upsight
{
	public static void init()
	{
		Engine.Log("tracking: Upsight init");
	}

	public static void recordMilestoneEvent(string scope, Dictionary<string, object> properties = null)
	{
		string extra = properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
		Engine.Log("tracking: Upsight milestone " + scope + extra);
	}

	public static void prepareBillboard(string scope)
	{
		Engine.Log("tracking: Upsight prepare billboard " + scope);
	}
}
