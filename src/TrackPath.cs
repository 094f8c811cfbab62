/*
 * Stores track waypoints and draws them in the editor. Each waypoint turns its yaw and roll into a
 * unit direction. It offsets its origin along that direction by distanceLeft for the left edge and
 * against it by distanceRight for the right edge. When TrackPath is selected, it draws the center
 * line and both edges as gizmos.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class TrackWaypoint
{
	public Vector3 origin;
	public float angleYaw;
	public float angleRoll;
	public float distanceLeft = 2;
	public float distanceRight = 2;
	public bool autorotate = true;

	/// <summary>
	/// Returns a new default waypoint on each read, so the three starting nodes are separate
	/// objects.
	/// </summary>
	public static TrackWaypoint zero
	{
		get
		{
			return new TrackWaypoint();
		}
	}

	public Vector3 LeftPoint
	{
		get
		{
			float radRoll = Mathf.Deg2Rad*angleRoll;
			float radYaw = Mathf.Deg2Rad*angleYaw;
			// Yaw 0 and roll 0 give the direction (0, 0, 1). With the default distance 2 and the
			// origin at zero, LeftPoint is (0, 0, 2) and RightPoint is (0, 0, -2).
			Vector3 lengthVec = new Vector3(Mathf.Cos(radRoll)*Mathf.Sin(radYaw), Mathf.Sin(radRoll), Mathf.Cos(radRoll)*Mathf.Cos(radYaw));
			return origin + lengthVec*distanceLeft;
		}
	}

	public Vector3 RightPoint
	{
		get
		{
			float radRoll = Mathf.Deg2Rad*angleRoll;
			float radYaw = Mathf.Deg2Rad*angleYaw;
			Vector3 lengthVec = new Vector3(Mathf.Cos(radRoll)*Mathf.Sin(radYaw), Mathf.Sin(radRoll), Mathf.Cos(radRoll)*Mathf.Cos(radYaw));
			return origin - lengthVec*distanceRight;
		}
	}
}

[System.Serializable]
public class TrackPath : MonoBehaviour 
{
	public int nodeCount;
	public List<TrackWaypoint> nodes = new List<TrackWaypoint>(){TrackWaypoint.zero,TrackWaypoint.zero,TrackWaypoint.zero};
	public bool pathVisible = true;
	public bool onlyDrawLast = true;
	public bool wrapPaths = true;
	public bool drawBalls = true;
	public bool useCurvedPaths;
	public Color pathColor = Color.cyan;

	public TrackPathData GetPathData(Vector3 point)
	{
		return new TrackPathData();
	}

	private void OnDrawGizmosSelected()
	{
		if (nodes.Count>0)
		{
			// With wrapping, each array gets one extra slot that repeats the first node, which
			// closes the loop.
			Vector3[] centerPath = new Vector3[wrapPaths ? nodes.Count+1 : nodes.Count];
			Vector3[] leftPath = new Vector3[wrapPaths ? nodes.Count+1 : nodes.Count];
			Vector3[] rightPath = new Vector3[wrapPaths ? nodes.Count+1 : nodes.Count];

			for (int i=0; i<nodes.Count; i++)
			{
				centerPath[i] = nodes[i].origin;
				leftPath[i] = nodes[i].LeftPoint;
				rightPath[i] = nodes[i].RightPoint;

				if (drawBalls)
				{
					Gizmos.color = Color.blue;
					Gizmos.DrawSphere(nodes[i].LeftPoint,0.05f);
					Gizmos.color = Color.red;
					Gizmos.DrawSphere(nodes[i].RightPoint,0.05f);
				}
			}

			if (wrapPaths)
			{
				int currentIndex = centerPath.Length-1;
				centerPath[currentIndex] = nodes[0].origin;
				leftPath[currentIndex] = nodes[0].LeftPoint;
				rightPath[currentIndex] = nodes[0].RightPoint;
			}

			if (useCurvedPaths)
			{
				iTween.DrawPath(centerPath,pathColor);
				iTween.DrawPath(leftPath,Color.blue);
				iTween.DrawPath(rightPath,Color.red);
			}
			else
			{
				DrawPath(centerPath,pathColor);
				DrawPath(leftPath,Color.blue);
				DrawPath(rightPath,Color.red);
			}

		}
	}

	private static void DrawPath(Vector3[] line, Color color)
	{
		Gizmos.color = color;

		// Draws straight segments between neighbouring points; an array with fewer than two points
		// draws nothing.
		for (int i = 0; i < line.Length-1; i++)
		{
			Gizmos.DrawLine(line[i],line[i+1]);
		}
	}
}
