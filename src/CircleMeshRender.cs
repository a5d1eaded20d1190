/*
 * Builds a flat ring mesh once, in Start, and gives it to the MeshFilter on the same object. The
 * ring lies in the XY plane between InnerCircleSize and OutterCircleSize and is split into
 * CircleLevels segments. The first loop places one inner and one outer vertex at each angle. The
 * second loop joins each pair to the next pair with two triangles.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleMeshRender : MonoBehaviour {
    public float InnerCircleSize = 1;
    public float OutterCircleSize = 2;
    public int CircleLevels = 20;

    MeshRenderer _meshRender;
    MeshFilter _meshFilter;
    
    void Start () {
        _meshRender = GetComponent<MeshRenderer>();
        _meshFilter = GetComponent<MeshFilter>();
        CreateMesh();
    }

    private void CreateMesh () {
        var _mesh = new Mesh ();

        var vertices = new List<Vector3> ();
        var uv = new List<Vector2> ();
        var triangles = new List<int> ();

        float angleStep = 0;
        // Angle between neighbouring vertex pairs, e.g. 20 levels give 18 degrees, 40 vertices and
        // 120 triangle indices. With CircleLevels of 0 both loops are skipped and the mesh is
        // empty.
        float degreeStep = 360f / CircleLevels;
        for (var i = 0; i < CircleLevels; i++) {
            float x = Mathf.Sin (angleStep * Mathf.Deg2Rad);
            float y = Mathf.Cos (angleStep * Mathf.Deg2Rad);

            // Cos goes to X and sin goes to Y, so the first pair sits on the +X axis and later
            // pairs step counterclockwise.
            Vector3 iv = new Vector3 (y * InnerCircleSize, x * InnerCircleSize, 0);
            Vector3 ov = new Vector3 (y * OutterCircleSize, x * OutterCircleSize, 0);
            vertices.Add (iv);
            vertices.Add (ov);
            // The Vector3 is converted to a Vector2 that keeps x and y, so UVs equal the XY
            // positions and are not normalised to 0..1.
            uv.Add (iv);
            uv.Add (ov);

            angleStep += degreeStep;
        }

        for (var l = 0; l < CircleLevels; l++) {
            // The modulo wraps the last segment back to pair 0, which closes the ring.
            var ln = (l + 1) % CircleLevels;
            
            // Vertex 2*l is the inner vertex and 2*l+1 the outer one. Each segment forms a quad
            // from pair l and pair ln.
            triangles.Add (l * 2);
            triangles.Add (ln * 2 + 1);
            triangles.Add (l * 2 + 1);

            triangles.Add (l * 2);
            triangles.Add (ln * 2);
            triangles.Add (ln * 2 + 1);
        }


        _mesh.SetVertices (vertices);
        _mesh.SetUVs (0, uv);
        _mesh.SetTriangles (triangles.ToArray (), 0);

        _meshFilter.mesh = _mesh;
    }


    // Update is called once per frame
    void Update () {

    }
}
