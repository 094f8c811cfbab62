using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Small helpers shared by the scene scripts: delayed actions, recursive child and layer work,
/// list shuffling and per-component vector maths.
/// </summary>
public static class Utility
{
	/// <summary>
	/// Runs the action once, after the delay in scaled time, on the host's coroutines. At least one
	/// frame passes even for a delay of 0 or less, and nothing fires while Time.timeScale is 0. The
	/// id only names the request; callers pass an empty one.
	/// </summary>
	public static Coroutine PerformAction(MonoBehaviour host, float delay, Action action, string id = "")
	{
		return host.StartCoroutine(PerformActionAfterDelay(delay, action));
	}

	private static IEnumerator PerformActionAfterDelay(float delay, Action action)
	{
		float elapsed = 0f;
		do
		{
			yield return null;
			elapsed += Time.deltaTime;
		}
		while (elapsed < delay || Time.timeScale == 0f);

		action();
	}

	/// <summary>
	/// Depth-first search of every descendant by name, unlike Transform.Find, which only follows a
	/// path. Returns null when nothing matches.
	/// </summary>
	public static Transform FindChildRecursive(Transform root, string name)
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform child = root.GetChild(i);
			if (child.name == name)
				return child;

			Transform found = FindChildRecursive(child, name);
			if (found != null)
				return found;
		}

		return null;
	}

	/// <summary>
	/// Sets the layer index on the object and every descendant.
	/// </summary>
	public static void SetLayerRecursive(GameObject go, int layer)
	{
		go.layer = layer;

		for (int i = 0; i < go.transform.childCount; i++)
			SetLayerRecursive(go.transform.GetChild(i).gameObject, layer);
	}

	public static void SetLayerRecursive(GameObject go, string layerName)
	{
		SetLayerRecursive(go, LayerMask.NameToLayer(layerName));
	}

	/// <summary>
	/// Fisher-Yates shuffle in place, so the order changes on every call.
	/// </summary>
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}

	/// <summary>
	/// Per-component product, the same as Vector3.Scale; used to flip by an orientation of +1 or -1
	/// per axis.
	/// </summary>
	public static Vector3 Multiply(Vector3 a, Vector3 b)
	{
		return Vector3.Scale(a, b);
	}
}
