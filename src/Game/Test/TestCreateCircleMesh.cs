/*
 * Builds a filled circle as a triangle-fan mesh on a new GameObject. DoCreateCircleMesh destroys
 * the previous circle object and creates a fresh one with a MeshFilter and a MeshRenderer. It then
 * assigns the mesh from CreateMesh, which places one centre vertex and a ring of rim vertices and
 * joins them into fan triangles.
 */
using UnityEngine;

public class TestCreateCircleMesh : MonoBehaviour
{
    private GameObject m_CircleGo;
    public Vector3[] Vertives = new Vector3[]
    {
        new Vector2(MapType.MapCellOffset.x, 0),
        new Vector2(0, MapType.MapCellOffset.y),
        new Vector2(-MapType.MapCellOffset.x, 0),
        new Vector2(0, -MapType.MapCellOffset.y),
    };

    private float Radius = 6;

    /// <summary>
    /// 绘制圆
    /// </summary>
    public void DoCreateCircleMesh(float radius)
    {        
        if (m_CircleGo != null)
        {
            // Destroy takes effect at the end of the frame, so the old object can briefly exist
            // alongside the new one.
            Destroy(m_CircleGo);
        }

        m_CircleGo = new GameObject("CircleMeshGo");
        MeshFilter meshFilter = m_CircleGo.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = m_CircleGo.AddComponent<MeshRenderer>();
        Mesh mesh = CreateMesh(radius);

        meshFilter.mesh = mesh;
        meshRenderer.enabled = true;
    }

    /// <summary>
    /// 创建圆mesh
    /// </summary>
    private Mesh CreateMesh(float radius)
    {
        //定点数
        int lineDrivide = Mathf.CeilToInt(radius * 20);
        // The rim vertex count grows with radius: radius 1 gives 20 rim vertices 18 degrees apart
        // plus the centre, 21 in all. radius must be positive, since 0 gives an empty triangle
        // array and the indexing below throws.
        int vertices_Amount = lineDrivide + 1;
        Vector3[] vertices = new Vector3[vertices_Amount];
        vertices[0] = Vector3.zero;

        float angle_Sum = 360.0f;
        // Starts at 360 degrees, the point (radius, 0), and steps the angle down, so the rim
        // vertices run clockwise.
        float angle_Current = angle_Sum * Mathf.Deg2Rad;
        float angle_Delta = angle_Current / lineDrivide;
        for (int i = 1; i < vertices_Amount; i++)
        {
            float cosA = Mathf.Cos(angle_Current);
            float sinA = Mathf.Sin(angle_Current);
            vertices[i] = new Vector3(radius * cosA, radius * sinA, 0);
            angle_Current -= angle_Delta;
        }

        int triangleAmount = lineDrivide * 3;
        int[] triangles = new int[triangleAmount];
        int m = 0;
        int p = 1;
        // Each triangle is the centre, rim vertex p and rim vertex p+1. The final pass refers to
        // index vertices_Amount, which is past the last vertex, and the three lines after the loop
        // overwrite it.
        while (m <= triangleAmount - 1)
        {
            triangles[m] = 0;
            triangles[m + 1] = p;
            triangles[m + 2] = p + 1;
            m = m + 3;
            p++;
        }
        // Closes the fan with the centre, the last rim vertex and the first rim vertex: for 20
        // segments, (0, 20, 1) replaces (0, 20, 21).
        triangles[triangleAmount - 3] = 0;
        triangles[triangleAmount - 2] = vertices_Amount - 1;
        triangles[triangleAmount - 1] = 1;

        //UV
        Vector2[] uv = new Vector2[vertices_Amount];
        for (int i = 0; i < vertices_Amount; i++)
        {
            // u maps x from -radius..radius onto 0..1.
            uv[i] = new Vector2((vertices[i].x / radius) / 2 + 0.5f, (vertices[i].z / radius) / 2 + 0.5f);
        }

        Mesh mesh = new Mesh
        {
            vertices = vertices,
            triangles = triangles,
            uv = uv,
        };

        return mesh;
    }
}
