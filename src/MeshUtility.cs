/*
 * Maps points to 0..1 UVs, offsetting by extents only: with extents 2 and size 4, x = -2 maps to 0
 * and x = 2 to 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshUtility {
	
	public static Vector2[] GetTextureCoordinates(Vector2[] points, Bounds bounds) {
		List<Vector2> uv = new List<Vector2>(points.Length);
		for (int i = 0; i < points.Length; i++) {
			uv.Add(new Vector2((points[i].x + bounds.extents.x) / bounds.size.x,
			                   (points[i].y + bounds.extents.y) / bounds.size.y));
		}
		return uv.ToArray();
	}
}
