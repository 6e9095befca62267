/*
 * Draws a circle outline on its GameObject with a LineRenderer and can remove it again. DrawCircle
 * always replaces any existing LineRenderer with a fresh one. It builds a ring of points in local
 * space around offset and closes the ring by repeating the first point. Clear removes the
 * renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestCircleLine : MonoBehaviour
{
    private LineRenderer m_LineRender;

    private void Start()
    {
        m_LineRender = GetComponent<LineRenderer>();
    }

    public void DrawCircle(float radius, Vector3 offset, float lineWidth = 0.05f)
    {
        if (m_LineRender != null)
        {
            // DestroyImmediate removes the old renderer now, before the new one is added below,
            // instead of at the end of the frame.
            DestroyImmediate(m_LineRender);
            m_LineRender = null;
        }
        m_LineRender = gameObject.AddComponent<LineRenderer>();
        m_LineRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        m_LineRender.receiveShadows = false;
        // Points are local, so the circle moves, rotates and scales with the GameObject.
        m_LineRender.useWorldSpace = false;
        m_LineRender.startWidth = lineWidth;
        m_LineRender.endWidth = lineWidth;
        m_LineRender.material = Singleton<GameResMgr>.Instance.GetMaterial("Range-Material", MaterialSubFolderName.Common);
        // The segment count grows with radius: radius 1.5 gives 30 segments of 12 degrees. radius
        // must be positive, since 0 yields no points and point[0] below throws.
        int lineAmount = Mathf.CeilToInt(radius * 20);
        float angleStep = 360f / lineAmount;
        List<Vector3> point = new List<Vector3>();
        Quaternion rotation = Quaternion.identity;
        for (int i = 0; i < lineAmount; i++)
        {
            // Starting from local up, each point is rotated a further -angleStep about z, so the
            // ring runs clockwise.
            Quaternion rotationAngle = Quaternion.Euler(rotation.eulerAngles.x, rotation.eulerAngles.y, rotation.eulerAngles.z - (i * angleStep));
            var direction = rotationAngle * Vector3.up * radius + offset;
            Singleton<LogMgr>.Instance.LogWarning(rotationAngle);
            point.Add(direction);
        }
        // One extra position repeats point[0] so the line closes.
        m_LineRender.positionCount = lineAmount + 1;
        for (int i = 0; i < lineAmount; i++)
        {
            m_LineRender.SetPosition(i, point[i]);
        }
        m_LineRender.SetPosition(lineAmount, point[0]);
        m_LineRender.sortingLayerName = "GameMap";
        m_LineRender.sortingOrder = 1;
    }

    public void Clear()
    {
        if (m_LineRender != null)
        {
            DestroyImmediate(m_LineRender);
            m_LineRender = null;
        }
    }
}
