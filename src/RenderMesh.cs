using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ground of a cube: its outline polygon, the filled mesh built from it, a bounding box, and a
/// shadow that draws the same outline.
/// </summary>
public class RenderMesh : MonoBehaviour
{
	public Material mat;
	public RenderMesh shadow;

	[HideInInspector]
	public Vector3 _minPos = Vector3.zero;
	[HideInInspector]
	public Vector3 _maxPos = Vector3.zero;

	Mesh _mesh;
	List<int> _triangles = new List<int>();
	List<Vector2> _uvs = new List<Vector2>();
	List<Vector3> _vertices = new List<Vector3>();

	/// <summary>
	/// The live outline; CubePlayer clears and refills it in place, then calls UpdateMesh.
	/// </summary>
	public List<Vector3> Vertices
	{
		get { return _vertices; }
	}

	void Start ()
	{
		MeshFilter mf = gameObject.AddComponent<MeshFilter>();
		MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();

		_mesh = new Mesh();
		mf.mesh = _mesh;

		// Copied so that CubePlayer's tint touches only this cube.
		mat = Instantiate (mat);
		mr.material = mat;
	}

	/// <summary>
	/// The birth ground: birthCount points on a circle round birthPos.
	/// </summary>
	public void Initial(Vector3 birthPos, Vector2 birthScaleRange, int birthCount)
	{
		Circle(birthPos, birthScaleRange, birthCount);
		UpdateMesh(true, true);
	}

	/// <summary>
	/// The same circle with every (changeNumber + 1)-th point pulled in to birthScaleRange.x, a
	/// star-like outline.
	/// </summary>
	public void Initial2(Vector3 birthPos, Vector2 birthScaleRange, int birthCount, int changeNumber)
	{
		Circle(birthPos, birthScaleRange, birthCount);
		for (int i = 0; i < _vertices.Count; i += changeNumber + 1)
		{
			_vertices[i] = birthPos + (_vertices[i] - birthPos).normalized * birthScaleRange.x;
		}
		UpdateMesh(true, true);
	}

	void Circle(Vector3 birthPos, Vector2 birthScaleRange, int birthCount)
	{
		float radius = Random.Range(birthScaleRange.x, birthScaleRange.y);
		_vertices.Clear();
		for (int i = 0; i < birthCount; i++)
		{
			float angle = 360f * i / birthCount * Mathf.Deg2Rad;
			_vertices.Add(birthPos + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * radius);
		}
	}

	public void UpdateMesh(bool checkLegal, bool updateBound)
	{
		_triangles.Clear();
		FillCloseGraphicsWithTriangles.FillTriangleEdge(_vertices, _triangles, checkLegal);

		_uvs.Clear();
		for (int i = 0; i < _vertices.Count; i++)
		{
			_uvs.Add(_vertices[i]);
		}
		RenderChain.BulidMesh(_mesh, _vertices, _uvs, _triangles);

		if (updateBound)
		{
			FillCloseGraphicsWithTriangles.GetBoundBox(_vertices, ref _minPos, ref _maxPos);
		}

		if (shadow)
		{
			shadow.Vertices.Clear();
			shadow.Vertices.AddRange(_vertices);
			shadow.UpdateMesh(false, updateBound);
		}
	}

	public bool IsInBound(Vector3 pos)
	{
		if (pos.x < _minPos.x || pos.x > _maxPos.x || pos.y < _minPos.y || pos.y > _maxPos.y)
		{
			return false;
		}
		return FillCloseGraphicsWithTriangles.IsPointInPolygon(pos, _vertices);
	}

	/// <summary>
	/// The mean of the outline's points.
	/// </summary>
	public Vector3 GetCenterPositon()
	{
		Vector3 sum = Vector3.zero;
		for (int i = 0; i < _vertices.Count; i++)
		{
			sum += _vertices[i];
		}
		return sum / _vertices.Count;
	}
}
