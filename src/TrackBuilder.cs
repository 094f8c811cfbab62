/*
 * Builds a flat strip mesh from track waypoints, and CreateTouchMesh widens a copy of the
 * waypoints first so the same builder can make a wider touch mesh. Each waypoint adds a right and
 * a left vertex, and consecutive pairs form quads. When the path wraps, the last pair joins the
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackBuilder : MonoBehaviour
{

	public int samplesPerPoint = 1;
	public string touchMeshName;
	public string normalMeshName;
	public float touchMeshSizeIncrease = 2f;
	public TrackPath pathEditor;

	private List<TrackWaypoint> points;
	/// <summary>
	/// Scratch lists that ConstructMesh fills and clears after each upload to the mesh.
	/// </summary>
	private List<Vector3> vertices = new List<Vector3>();
	private List<int> triangles = new List<int>();
	private List<Vector2> uvs = new List<Vector2>();
	private MeshFilter meshFilter;
	private Mesh mesh;
	private int indexCount;

	public void CreateNormalMesh()
	{
		ConstructMesh(pathEditor.nodes);
	}

	public void CreateTouchMesh()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();

		if (meshRenderer)
		{
			DestroyImmediate(meshRenderer);
		}

		// This local hides the meshFilter field. Once the component is destroyed, Unity's ==
		// reports the field as null, so ConstructMesh adds fresh components.
		MeshFilter meshFilter=GetComponent<MeshFilter>();

		if (meshFilter)
		{
			DestroyImmediate(meshFilter);
		}

		List<TrackWaypoint> newTouchNodes = new List<TrackWaypoint>();

		foreach(TrackWaypoint waypoint in pathEditor.nodes)
		{
			TrackWaypoint newWaypoint = new TrackWaypoint();
			newWaypoint.origin = waypoint.origin;
			newWaypoint.angleRoll = waypoint.angleRoll;
			newWaypoint.angleYaw = waypoint.angleYaw;
			// With the default touchMeshSizeIncrease of 2, a half-width of 2 becomes 4 on each
			// side.
			newWaypoint.distanceLeft = waypoint.distanceLeft * touchMeshSizeIncrease;
			newWaypoint.distanceRight = waypoint.distanceRight * touchMeshSizeIncrease;
			newTouchNodes.Add(newWaypoint);
		}

		ConstructMesh(newTouchNodes);
	}

	private void ConstructMesh(List<TrackWaypoint> meshWaypoints)
	{
		if (meshFilter == null)
		{
			gameObject.AddComponent<MeshRenderer>();
			meshFilter = gameObject.AddComponent<MeshFilter>();
			mesh = meshFilter.mesh;
		}

		points = meshWaypoints;
		float magTotal = TotalMagnitude();

		float xStep = 0;

		for (int i = 0; i < points.Count; i++)
		{
			// The step is added first, so a node's vertices and UVs share its x.
			if (i != 0)
			{
				// x is the fraction of total path length reached so far. Nodes 3 and then 1 units
				// apart give a total of 4 and x values of 0, 0.75 and 1; the right and left points
				// keep only their y and z.
				xStep += Vector3.Magnitude(points[i].origin - points[i - 1].origin) / magTotal;
			}

			vertices.Add(new Vector3(xStep, points[i].RightPoint.y, points[i].RightPoint.z));
			vertices.Add(new Vector3(xStep, points[i].LeftPoint.y, points[i].LeftPoint.z));

			uvs.Add(new Vector2(xStep, 0));
			uvs.Add(new Vector2(xStep, 1));
		}

		// Node i owns vertices 2i (right) and 2i+1 (left), and each quad is two triangles over
		// that pair and the next node's pair.
		for (int i = 0; i < points.Count; i++)
		{
			if (i < points.Count - 1)
			{
				triangles.Add(indexCount);
				triangles.Add(indexCount + 1);
				triangles.Add(indexCount + 2);
				triangles.Add(indexCount + 1);
				triangles.Add(indexCount + 3);
				triangles.Add(indexCount + 2);
			}
			else if (pathEditor.wrapPaths)
			{
				// With wrapping, the last node's pair is joined to vertices 0 and 1 of the first
				// node.
				triangles.Add(indexCount);
				triangles.Add(indexCount + 1);
				triangles.Add(0);
				triangles.Add(indexCount + 1);
				triangles.Add(1);
				triangles.Add(0);
			}

			indexCount += 2;
		}

		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateNormals();
		vertices.Clear();
		triangles.Clear();
		uvs.Clear();
		indexCount = 0;
	}

	private float TotalMagnitude()
	{
		float mag = 0;

		for (int i = 1; i < points.Count; i++)
		{
			mag += Vector3.Magnitude(points[i].origin - points[i - 1].origin);
		}

		return mag;
	}
}
