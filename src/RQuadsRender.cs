/*
 * Accumulates quads as vertex, UV and triangle lists and turns them into one mesh on BuildMesh,
 * keeping the renderer disabled until then. Awake creates the lists, so AddQuad must come after
 * it, and Clear starts a new batch.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
public class RQuadsRender : MonoBehaviour
{
    Vector2 defaultUvStart = Vector2.zero;
    Vector2 defaultUvEnd = new Vector2(1.0f, 1.0f);

    List<Vector3> vertices; //verstices list
    List<Vector2> uv; //uv list
    List<int> triangles; //triangle list

    MeshFilter filter = null;

    void Awake()
    {
        //obtain mesh component
        filter = GetComponent<MeshFilter>();

        //disable until build 
        GetComponent<Renderer>().enabled = false;

        Clear();
    }

    public void Clear()
    {
        vertices = new List<Vector3>();
        uv = new List<Vector2>();
        triangles = new List<int>();
    }

    public void AddQuad(Vector3 center, Vector3 side, Vector3 upper)
    {
        AddQuad(center, side, upper, false, defaultUvStart, defaultUvEnd);
    }


    public void AddQuad(Vector3 center, Vector3 side, Vector3 upper, bool doubleFace)
    {
        AddQuad(center, side, upper, doubleFace, defaultUvStart, defaultUvEnd);
    }


    /// <summary>
    /// Side and upper are half extents: center zero with side (1,0,0) and upper (0,1,0) gives
    /// corners from (-1,-1,0) to (1,1,0).
    /// </summary>
    public void AddQuad(Vector3 center, Vector3 side, Vector3 upper, bool doubleFace, Vector2 uvStart, Vector2 uvEnd)
    {
        //calculate the four vertices
        Vector3 corner1 = center - side - upper;
        Vector3 corner2 = center + side - upper;
        Vector3 corner3 = center - side + upper;
        Vector3 corner4 = center + side + upper;

        //get current size of vertices list
        int size = vertices.Count;

        //add vertices
        vertices.Add(corner1);
        vertices.Add(corner2);
        vertices.Add(corner3);
        vertices.Add(corner4);

        //add uv (x,y)
        uv.Add(new Vector2(uvEnd.x, uvStart.y));
        // Corner1 takes U from uvEnd.x and corner2 from uvStart.x, so U runs opposite to the side
        // vector.
        uv.Add(uvStart);
        uv.Add(uvEnd);
        uv.Add(new Vector2(uvStart.x, uvEnd.y));

        //add Triangles
        triangles.Add(size + 0); triangles.Add(size + 1); triangles.Add(size + 2);
        // Indices are offset by size so each quad refers to its own four vertices; the two
        // triangles share the corner2–corner3 diagonal.
        triangles.Add(size + 2); triangles.Add(size + 1); triangles.Add(size + 3);

        // Double-faced quads repeat both triangles in reverse winding so the back side is drawn
        // too.
        if (doubleFace)
        {
            triangles.Add(size + 2); triangles.Add(size + 1); triangles.Add(size + 0);
            triangles.Add(size + 3); triangles.Add(size + 1); triangles.Add(size + 2);
        }
    }

    public void BuildMesh()
    {
        // An empty batch hides the renderer and leaves any previously assigned mesh in place.
        if (vertices.Count == 0)
        {
            Debug.Log("Quad Render empty, disable");
            GetComponent<Renderer>().enabled = false;
            return;
        }

        //create new mesh
        Mesh m = new Mesh();

        //asign to this mesh the vertices, uv and triangles
        m.vertices = vertices.ToArray();
        m.uv = uv.ToArray();
        m.triangles = triangles.ToArray();

        // The lists are not cleared after building, so later AddQuad calls extend the same batch
        // on the next build.
        filter.mesh = m;

        //enable the renderer component
        GetComponent<Renderer>().enabled = true;

        //recalculate the bounding box
        filter.mesh.RecalculateBounds();

        //recalculate the normals
        filter.mesh.RecalculateNormals();
    }
}
