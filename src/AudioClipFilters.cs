/*
 * Looks up fixed string keys to get predicates over a Hashtable of flags and counts, building the
 * table on the first lookup. GetFilter fills the shared dictionary if it is empty, then returns
 * the predicate for the key, or null when the key is unknown. Each predicate reads one or two
 * entries. A missing int entry counts as 0 and a missing bool entry counts as false. A present
 * entry is cast directly, so a value of another type throws InvalidCastException when the
 * predicate runs, not at lookup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class AudioClipFilters{
	/// <summary>
	/// Shared by every caller; Populate fills it and nothing here removes or replaces entries
	/// afterwards.
	/// </summary>
	private static Dictionary<string, Func<Hashtable, bool>> funcs = new Dictionary<string, Func<Hashtable, bool>>();

	public static Func<Hashtable, bool> GetFilter(string key) {
		// An empty table serves as the "not built yet" signal, so the first lookup of any key
		// triggers the fill.
		if (funcs.Count == 0) {
			Populate();
		}
		// Keys are case-sensitive, and an unknown key yields null rather than throwing, so callers
		// must check before invoking.
		if (funcs.ContainsKey(key)) {
			return funcs[key];
		} else {
			return null;
		}
	}

	private static void Populate() {
		// Makes a repeated call a no-op once any entry exists.
		if (funcs.Count > 0) {
			return;
		}
		// Each guard keeps Add from throwing ArgumentException if the key is already present.
		if (!funcs.ContainsKey("blockageType==4")) {
			// Example: a table without blockageType reads 0, so the result is false; a boxed int 4
			// gives true. The entry must be a boxed int, since a boxed long or string fails the
			// cast.
			funcs.Add("blockageType==4", d => (d.ContainsKey("blockageType")?(int)d["blockageType"]:0) == 4);
		}
		if (!funcs.ContainsKey("blockageType==3")) {
			funcs.Add("blockageType==3", d => (d.ContainsKey("blockageType")?(int)d["blockageType"]:0) == 3);
		}
		if (!funcs.ContainsKey("blockageType==5")) {
			funcs.Add("blockageType==5", d => (d.ContainsKey("blockageType")?(int)d["blockageType"]:0) == 5);
		}
		if (!funcs.ContainsKey("blockageType==1")) {
			funcs.Add("blockageType==1", d => (d.ContainsKey("blockageType")?(int)d["blockageType"]:0) == 1);
		}
		if (!funcs.ContainsKey("blockageType==2")) {
			funcs.Add("blockageType==2", d => (d.ContainsKey("blockageType")?(int)d["blockageType"]:0) == 2);
		}
		if (!funcs.ContainsKey("blockageType==6")) {
			funcs.Add("blockageType==6", d => (d.ContainsKey("blockageType")?(int)d["blockageType"]:0) == 6);
		}
		if (!funcs.ContainsKey("Beach")) {
			// The && short-circuits, so the cast runs only when the key exists; an absent key
			// gives false.
			funcs.Add("Beach", d => d.ContainsKey("Beach") && (bool)d["Beach"]);
		}
		if (!funcs.ContainsKey("Garden")) {
			funcs.Add("Garden", d => d.ContainsKey("Garden") && (bool)d["Garden"]);
		}
		if (!funcs.ContainsKey("Market")) {
			funcs.Add("Market", d => d.ContainsKey("Market") && (bool)d["Market"]);
		}
		if (!funcs.ContainsKey("Palace")) {
			funcs.Add("Palace", d => d.ContainsKey("Palace") && (bool)d["Palace"]);
		}
		if (!funcs.ContainsKey("hasSlotsWithNoOutlines==false")) {
			// A missing entry and an explicit false both give true, so this means "not set to
			// true".
			funcs.Add("hasSlotsWithNoOutlines==false", d => !(d.ContainsKey("hasSlotsWithNoOutlines") && (bool)d["hasSlotsWithNoOutlines"]));
		}
		if (!funcs.ContainsKey("hasSlotsWithNoOutlines==true")) {
			// Equivalent to the plain flag check; the == true adds nothing.
			funcs.Add("hasSlotsWithNoOutlines==true", d => (d.ContainsKey("hasSlotsWithNoOutlines") && (bool)d["hasSlotsWithNoOutlines"]) == true);
		}
		if (!funcs.ContainsKey("firstNoOutlines==false")) {
			funcs.Add("firstNoOutlines==false", d => !(d.ContainsKey("firstNoOutlines") && (bool)d["firstNoOutlines"]));
		}
		if (!funcs.ContainsKey("firstNoOutlines==true")) {
			funcs.Add("firstNoOutlines==true", d => (d.ContainsKey("firstNoOutlines") && (bool)d["firstNoOutlines"]) == true);
		}
		if (!funcs.ContainsKey("chestCount==2")) {
			funcs.Add("chestCount==2", d => (d.ContainsKey("chestCount")?(int)d["chestCount"]:0) == 2);
		}
		if (!funcs.ContainsKey("chestCount==3")) {
			funcs.Add("chestCount==3", d => (d.ContainsKey("chestCount")?(int)d["chestCount"]:0) == 3);
		}
		if (!funcs.ContainsKey("chestCount==4")) {
			funcs.Add("chestCount==4", d => (d.ContainsKey("chestCount")?(int)d["chestCount"]:0) == 4);
		}
		if (!funcs.ContainsKey("chestCount==5")) {
			funcs.Add("chestCount==5", d => (d.ContainsKey("chestCount")?(int)d["chestCount"]:0) == 5);
		}
		if (!funcs.ContainsKey("chestCount==6")) {
			funcs.Add("chestCount==6", d => (d.ContainsKey("chestCount")?(int)d["chestCount"]:0) == 6);
		}
		if (!funcs.ContainsKey("chestRemainingCount>0")) {
			// A missing entry, zero and negative counts all give false.
			funcs.Add("chestRemainingCount>0", d => (d.ContainsKey("chestRemainingCount")?(int)d["chestRemainingCount"]:0) > 0);
		}
		if (!funcs.ContainsKey("circle")) {
			funcs.Add("circle", d => d.ContainsKey("circle") && (bool)d["circle"]);
		}
		if (!funcs.ContainsKey("hexagon")) {
			funcs.Add("hexagon", d => d.ContainsKey("hexagon") && (bool)d["hexagon"]);
		}
		if (!funcs.ContainsKey("oval")) {
			funcs.Add("oval", d => d.ContainsKey("oval") && (bool)d["oval"]);
		}
		if (!funcs.ContainsKey("pentagon")) {
			funcs.Add("pentagon", d => d.ContainsKey("pentagon") && (bool)d["pentagon"]);
		}
		if (!funcs.ContainsKey("rectangle")) {
			funcs.Add("rectangle", d => d.ContainsKey("rectangle") && (bool)d["rectangle"]);
		}
		if (!funcs.ContainsKey("square")) {
			funcs.Add("square", d => d.ContainsKey("square") && (bool)d["square"]);
		}
		if (!funcs.ContainsKey("trapezoid")) {
			funcs.Add("trapezoid", d => d.ContainsKey("trapezoid") && (bool)d["trapezoid"]);
		}
		if (!funcs.ContainsKey("triangle")) {
			funcs.Add("triangle", d => d.ContainsKey("triangle") && (bool)d["triangle"]);
		}
		if (!funcs.ContainsKey("beach")) {
			// These lowercase keys read different entries from the capitalised "Beach", "Garden",
			// "Market" and "Palace" above.
			funcs.Add("beach", d => d.ContainsKey("beach") && (bool)d["beach"]);
		}
		if (!funcs.ContainsKey("stargarden")) {
			funcs.Add("stargarden", d => d.ContainsKey("stargarden") && (bool)d["stargarden"]);
		}
		if (!funcs.ContainsKey("market")) {
			funcs.Add("market", d => d.ContainsKey("market") && (bool)d["market"]);
		}
		if (!funcs.ContainsKey("palace")) {
			funcs.Add("palace", d => d.ContainsKey("palace") && (bool)d["palace"]);
		}
		if (!funcs.ContainsKey("firstPlay")) {
			funcs.Add("firstPlay", d => d.ContainsKey("firstPlay") && (bool)d["firstPlay"]);
		}
		if (!funcs.ContainsKey("!firstPlay&&visitedStory")) {
			// Example: a table holding only visitedStory = true gives true; adding firstPlay =
			// true makes it false.
			funcs.Add("!firstPlay&&visitedStory", d => (!(d.ContainsKey("firstPlay") && (bool)d["firstPlay"])) && (d.ContainsKey("visitedStory") && (bool)d["visitedStory"]));
		}
		if (!funcs.ContainsKey("!firstPlay&&!visitedStory")) {
			// Together with "firstPlay" and the filter above, exactly one of the three holds for
			// any table, including an empty one, which matches here.
			funcs.Add("!firstPlay&&!visitedStory", d => (!(d.ContainsKey("firstPlay") && (bool)d["firstPlay"])) && (!(d.ContainsKey("visitedStory") && (bool)d["visitedStory"])));
		}
	}
}
