/*
 * Turns a vertex array into an invisible convex trigger mesh on a new GameObject, replacing the
 * object from the previous call. The same mesh feeds both the MeshFilter and the MeshCollider, but
 * the renderer is disabled, so only the trigger has an effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestCreateMesh : MonoBehaviour
{
    private GameObject m_PolygonGo;
    public Vector3[] Vertives = new Vector3[]
    {
        new Vector2(MapType.MapCellOffset.x, 0),
        new Vector2(0, MapType.MapCellOffset.y),
        new Vector2(-MapType.MapCellOffset.x, 0),
        new Vector2(0, -MapType.MapCellOffset.y),
    };

    /// <summary>
    /// 绘制菱形
    /// </summary>
    public void DoCreatPloygonMesh(Vector3[] s_Vertives)
    {
        if (m_PolygonGo != null)
        {
            Destroy(m_PolygonGo);
        }

        m_PolygonGo = new GameObject("tPolygon");
        MeshFilter meshFilter = m_PolygonGo.AddComponent<MeshFilter>();
        MeshRenderer meshRenderer = m_PolygonGo.AddComponent<MeshRenderer>();
        MeshCollider collider = m_PolygonGo.AddComponent<MeshCollider>();
        Mesh mesh = new Mesh();
        Vector3[] verties = s_Vertives;
        List<int> lines = new List<int>();
        // Triangles are (i, i+1, n-i-1). For the four diamond corners in Vertives this gives
        // (0,1,3), a zero-area (1,2,2) and (2,3,1); the two real triangles cover the diamond.
        for (int i = 0; i < verties.Length - 1; i++)
        {
            lines.Add(i);
            lines.Add(i + 1);
            lines.Add(verties.Length - i - 1);
        }
        mesh.vertices = verties;
        mesh.triangles = lines.ToArray();
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        meshFilter.mesh = mesh;
        // Convex is set first because Unity supports trigger mesh colliders only when they are
        // convex.
        collider.convex = true;
        collider.isTrigger = true;
        collider.sharedMesh = mesh;
        meshRenderer.enabled = false;
    }

}
