/*
 * Draws a circle outline with a LineRenderer added on first use, redrawing only when the radius
 * changes; Clear removes the renderer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class RangePainter : MonoBehaviour
{
    private float m_LastRadius;
    private LineRenderer m_LineRender;
    private const int PointRate = 20;

    /// <summary>
    /// A new radius first empties the line; a zero or negative radius stops there and leaves
    /// nothing drawn. Width, material and sorting are set only when the renderer is created, so
    /// later lineWidth values are ignored.
    /// </summary>
    public void DrawCircle(float radius, Vector3 offset, float lineWidth = 0.05f)
    {
        if (m_LineRender != null)
        {
            if (m_LastRadius != radius)
            {
                m_LineRender.positionCount = 0;
                m_LastRadius = 0;
            }
        }
        if (radius <= 0)
        {
            return;
        }
        if (m_LineRender == null)
        {
            m_LineRender = gameObject.AddComponent<LineRenderer>();
            m_LineRender.shadowCastingMode = ShadowCastingMode.Off;
            m_LineRender.receiveShadows = false;
            m_LineRender.useWorldSpace = false;
            m_LineRender.startWidth = lineWidth;
            m_LineRender.endWidth = lineWidth;
            m_LineRender.material = Singleton<GameResMgr>.Instance.GetMaterial("Range-Material",
                MaterialSubFolderName.Common);
            m_LineRender.sortingLayerName = "GameMap";
            m_LineRender.sortingOrder = 1;
        }
        if (m_LastRadius == radius)
        {
            return;
        }
        m_LastRadius = radius;
        // Uses twenty points per unit of radius, rounded up. Radius 1.5 gives 30 points, stepping
        // by -12 degrees about z from straight up, and a 31st position repeats the first to close
        // the ring.
        int pointNum = Mathf.CeilToInt(radius * PointRate);
        float angle = 360.0f / pointNum;
        List<Vector3> points = new List<Vector3>();
        var ro = Quaternion.identity;
        for (int i = 0; i < pointNum; i++)
        {
            var p = Quaternion.Euler(ro.eulerAngles.x, ro.eulerAngles.y,
                    ro.eulerAngles.z - i * angle) *
                Vector3.up * radius + offset;
            points.Add(p);
        }
        m_LineRender.positionCount = pointNum + 1;
        for (int i = 0; i < pointNum; i++)
        {
            m_LineRender.SetPosition(i, points[i]);
        }
        m_LineRender.SetPosition(pointNum, points[0]);
    }

    public void Clear()
    {
        m_LastRadius = 0;
        if (m_LineRender != null)
        {
            // Removed at once, so a DrawCircle in the same frame builds a fresh renderer.
            UnityEngine.Object.DestroyImmediate(m_LineRender);
            m_LineRender = null;
        }
    }
}
