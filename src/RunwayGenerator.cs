/*
 * Generates one runway mesh from runway data and assigns it to every listed mesh filter.
 * BuildRunway turns each runway's heading into a ground-plane direction and passes a strip to
 * AddRunwayLine. AddRunwayLine appends vertices, UVs and triangles to shared lists, and AddLine
 * and AddQuad append to the same lists. BuildMesh then copies those lists into a new Mesh. The
 * lists are never cleared, so a later BuildRunway call produces a mesh that also contains all
 * earlier geometry.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunwayGenerator : MonoBehaviour {

    /// <summary>
    /// The meshes that define the runways grafics 
    /// </summary>
    public MeshFilter[] RunwaysMeshes;
    /// <summary>
    /// Records each strip's start point, its direction scaled to full length, and its width.
    /// </summary>
    private List<RunwayLine> lines = new List<RunwayLine>();

    /// <summary>
    /// Vertex, UV and triangle buffers shared by all Add methods; uv must grow in step with
    /// vertices, and triangle entries are indices into vertices.
    /// </summary>
    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector2> uv = new List<Vector2>();
    private List<int> triangles = new List<int>();

    void Start() {

    }

    public void BuildRunway(List<World_runway> runways) {
        foreach (var runway in runways) {
            var  direction = (Quaternion.AngleAxis(runway.Heading, Vector3.up) * Vector3.forward).normalized; // calculo da direção da pista
            // The strip covers the middle half of the runway: it starts a quarter length behind
            // Offset and runs half the length, so length 3000 spans Offset-750 to Offset+750 along
            // the heading. Random.Range with int arguments returns 0 to 9, so widths are whole
            // numbers from 50 to 59.
            AddRunwayLine(runway.Offset - direction * runway.Lenght / 4, direction, runway.Lenght / 2, 50 + Random.Range(0, 10));
        }
        
        var mesh = BuildMesh();

        // All filters share this one Mesh instance, so any change to it shows on each of them.
        foreach(var meshFilter in RunwaysMeshes) {
            meshFilter.sharedMesh = mesh;
        }
    }

    private void AddRunwayLine(Vector3 start, Vector3 direction, float runwayLenght, float runwayWidth) {
        // Rotating the direction 90 degrees about up gives the sideways axis that places the left
        // and right edges.
        var normal = Quaternion.AngleAxis(90, Vector3.up) * direction;

        Vector3 v1 = start + normal * (runwayWidth / 2);
        Vector3 v2 = start + normal * (runwayWidth / -2);

        bool change = false;

        vertices.Add(v1);
        vertices.Add(v2);
        uv.Add(new Vector2(1, 2));
        uv.Add(new Vector2(0, 2));
        float quadSize = 1 * 200;
        // numQuads is the length divided by 200, rounded up: 900 gives 4, and since 4 × 200 < 900
        // it rises to 5.
        int numQuads = (int)(runwayLenght / quadSize);

        if(numQuads * quadSize < runwayLenght)
            numQuads++;

        for (int i = 1; i <= numQuads; i++) {
            float offset = 1;
            int index = vertices.Count;
            float len = i * quadSize;
            // Only the final quad can overshoot, so it is clipped to the runway end and offset
            // becomes the fraction used. For length 900, i = 5 gives len 1000, clipped to 900, and
            // offset 1 - 100/200 = 0.5.
            if (len > runwayLenght) {
                len = runwayLenght;
                offset = 1 - (i * quadSize - runwayLenght) / quadSize;
            }
            Vector3 center = start + direction * len;

            Vector3 a = center + normal * (runwayWidth / 2);
            Vector3 b = center + normal * (runwayWidth / -2);

            vertices.Add(a);
            vertices.Add(b);

            // V alternates between 2 and 0 from one cross-section to the next, so the texture runs
            // back and forth along the strip instead of jumping. A clipped last quad stops
            // partway: offset 0.5 ends at v = 1.
            if (change) {
                uv.Add(new Vector2(1, offset * 2));
                uv.Add(new Vector2(0, offset * 2));
            }
            else {
                uv.Add(new Vector2(1, (1 - offset) * 2));
                uv.Add(new Vector2(0, (1 - offset) * 2));
            }
            change = !change;

            // index-2 and index-1 are the previous cross-section and index and index+1 the new
            // one, so the two triangles join them into a quad; this is why the first pair is added
            // before the loop.
            triangles.Add(index - 2);
            triangles.Add(index + 1 - 2);
            triangles.Add(index + 2 - 2);

            triangles.Add(index + 2 - 2);
            triangles.Add(index + 1 - 2);
            triangles.Add(index + 3 - 2);
        }

        lines.Add(new RunwayLine(start, direction * runwayLenght, runwayWidth));
    }

    private void AddLine(Vector3 start, Vector3 end, float lineWidth) {
        AddLine(start, end, lineWidth, true);
    }

    /// <summary>
    /// Draws a straight band of lineWidth from start to end as its own four-vertex quad.
    /// </summary>
    private void AddLine(Vector3 start, Vector3 end, float lineWidth, bool fineConnect) {
        var direction = (end - start).normalized;

        var normal = Quaternion.AngleAxis(90, Vector3.up) * direction;

        Vector3 v1 = start + normal * (lineWidth / 2);
        Vector3 v2 = start + normal * (lineWidth / -2);

        Vector3 v3 = end + normal * (lineWidth / 2);
        Vector3 v4 = end + normal * (lineWidth / -2);
        int index = vertices.Count;

        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        vertices.Add(v4);

        uv.Add(new Vector2(1, 1));
        uv.Add(new Vector2(1, 0));
        uv.Add(new Vector2(0, 1));
        uv.Add(new Vector2(0, 0));

        // Count is checked after the four new vertices are added, so > 4 means earlier geometry
        // exists. fineConnect then bridges the last two earlier vertices to v1 and v2, closing the
        // gap to the previous segment.
        if(vertices.Count > 4 && fineConnect) {
            triangles.Add(index - 2);
            triangles.Add(index + 1 - 2);
            triangles.Add(index + 2 - 2);

            triangles.Add(index + 2 - 2);
            triangles.Add(index + 1 - 2);
            triangles.Add(index + 3 - 2);
        }

        triangles.Add(index);
        triangles.Add(index + 1);
        triangles.Add(index + 2);

        triangles.Add(index + 2);
        triangles.Add(index + 1);
        triangles.Add(index + 3);
    }

    private void AddQuad(Vector3 center, Vector3 side, Vector3 upper) {
        AddQuad(center, side, upper, false);
    }

    /// <summary>
    /// Corners are center plus or minus side and upper, so side and upper act as half extents.
    /// doubleFace adds the same two triangles with reversed winding so the quad shows from both
    /// sides.
    /// </summary>
    private void AddQuad(Vector3 center, Vector3 side, Vector3 upper, bool doubleFace) {
        Vector3 v1 = center - side - upper;
        Vector3 v2 = center + side - upper;
        Vector3 v3 = center - side + upper;
        Vector3 v4 = center + side + upper;

        int index = vertices.Count;

        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        vertices.Add(v4);

        uv.Add(new Vector2(1, 1));
        uv.Add(new Vector2(1, 0));
        uv.Add(new Vector2(0, 1));
        uv.Add(new Vector2(0, 0));

        triangles.Add(index);
        triangles.Add(index + 1);
        triangles.Add(index + 2);

        triangles.Add(index + 2);
        triangles.Add(index + 1);
        triangles.Add(index + 3);

        if (doubleFace) {
            triangles.Add(index + 2);
            triangles.Add(index + 1);
            triangles.Add(index);

            triangles.Add(index + 3);
            triangles.Add(index + 1);
            triangles.Add(index + 2);
        }
    }

    /// <summary>
    /// Copies the buffers into a fresh Mesh. Triangles are set after vertices because Unity checks
    /// indices against the current vertex array, and normals are then recomputed from the
    /// triangles.
    /// </summary>
    public Mesh BuildMesh() {
        Mesh mesh = new Mesh();

        mesh.vertices = vertices.ToArray();
        mesh.uv = uv.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();

        return mesh;
    }

    /// <summary>
    /// A plain record of one strip: its start point, a vector along it whose length is the strip
    /// length, and its width.
    /// </summary>
    public class RunwayLine {

        public Vector3 linePoint;
        public Vector3 lineVect;
        public float runwayWidth;

        public RunwayLine(Vector3 point, Vector3 vect, float width) {
            linePoint = point;
            lineVect = vect;
            runwayWidth = width;
        }

    }

}
