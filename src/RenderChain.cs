/*
 * Keeps a cube's trail points and draws them as a strip mesh. `AddPoint` widens the strip by 0.13
 * through `InsertTriangleEdge` and grows a bounding box, `UpdateMesh` uploads the result, and
 * `ClearPoints` empties it. `GetEdges` returns the live list, so callers' edits change the trail.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderChain : MonoBehaviour
{
	public Material mat;
	public Material matCut;

	[HideInInspector]
	public Vector3 _minPos = Vector3.zero;
	[HideInInspector]
	public Vector3 _maxPos = Vector3.zero;

	Mesh _mesh;
	List<int> _triangles = new List<int>();
	List<Vector2> _uvs = new List<Vector2>();
	List<Vector3> _vertices = new List<Vector3>();
	List<Vector3> _expandVertices = new List<Vector3>();

	private bool _canUpdate = false;
	private bool _isDirty = false;
	void Start ()
	{
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();

		_mesh = new Mesh();
		mf.mesh = _mesh;

		// Per-instance copy so a colour set on `mat` affects this trail only.
		mat = Instantiate (mat);
		// The mesh has one submesh, so Unity draws it with both materials, `matCut` first.
		mr.materials = new Material[] { matCut, mat };
	}

	public bool IsInBoundRange(RenderChain other)
	{		
		// Axis-aligned box overlap on x and y; boxes that only touch count as overlapping.
		if ((this._maxPos.x < other._minPos.x) ||
			(this._maxPos.y < other._minPos.y) ||
			(this._minPos.x > other._maxPos.x) ||
			(this._minPos.y > other._maxPos.y)) {
			return false;
		}
		return true;
	}

	public List<Vector3> GetEdges()
	{
		return _vertices;
	}

	public void ClockwiseEdges()
	{
		FillCloseGraphicsWithTriangles.OptimizeTriangleEdge(_vertices);

		//改成顺时针排列
		FillCloseGraphicsWithTriangles.ForceTriangleEdgeClockwise(_vertices);
	}

	public void ClearPoints()
	{
		// Skips the work when nothing was added since the last clear.
		if(_isDirty)
		{
			_uvs.Clear ();
			_vertices.Clear();
			_triangles.Clear ();
			_expandVertices.Clear ();

			_canUpdate = false;
			_mesh.Clear();

			_isDirty = false;
		}
	}

	public bool HasEnoughPoints()
	{
		return _vertices.Count >= 2;
	}

	public bool AddPoint(Vector3 pos)
	{
		// The result of `InsertTriangleEdge` decides whether `UpdateMesh` may rebuild the mesh.
		_canUpdate = FillCloseGraphicsWithTriangles.InsertTriangleEdge (pos, 0.13f, _vertices, _expandVertices, _uvs, _triangles);
		_isDirty = true;

		if (_minPos.x > pos.x)
		{
			_minPos.x = pos.x;
		}
		if (_maxPos.x < pos.x)
		{
			_maxPos.x = pos.x;
		}
		if (_minPos.y > pos.y)
		{
			_minPos.y = pos.y;
		}
		if (_maxPos.y < pos.y)
		{
			_maxPos.y = pos.y;
		}
		return _canUpdate;
	}

	public static void BulidMesh (Mesh mesh, List<Vector3> vertices, List<Vector2> uvs, List<int> triangles)
	{
		mesh.Clear(false);
		mesh.SetVertices (vertices);
		mesh.SetUVs(0, uvs);
		mesh.SetIndices (triangles.ToArray(), MeshTopology.Triangles, 0);
	}

	public void UpdateMesh()
	{
		if (_canUpdate)
		{
			BulidMesh(_mesh, _expandVertices, _uvs, _triangles);
		}
	}
}
