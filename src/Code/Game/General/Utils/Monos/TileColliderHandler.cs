/*
 * Trigger volume built from a fixed vertex set. Init adds or reuses a MeshFilter and a
 * MeshCollider, builds a mesh from MapType.RallyMeshVertives, makes it a convex trigger and scales
 * it by size. Unity's trigger callbacks then pass entering and exiting colliders to the stored
 * handlers while Enabled is true. Destroy clears the handlers and removes the collider and this
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileColliderHandler : MonoBehaviour, IColliderHandler
{
    private System.Action<Collider> m_EnterHandler;
    private System.Action<Collider> m_ExitHandler;

    private MeshFilter m_Filter;
    private MeshCollider m_Collider;

    private Vector3 m_Offset;

    private string m_KeyCode;

    public void Init(string keyCode, Action<Collider> enterHandler, Action<Collider> exitHandler, int size)
    {
        this.m_KeyCode = keyCode;
        m_EnterHandler = enterHandler;
        m_ExitHandler = exitHandler;
        m_Filter = gameObject.GetComponent<MeshFilter>();
        if (m_Filter == null)
        {
            m_Filter = gameObject.AddComponent<MeshFilter>();
        }
        m_Collider = gameObject.GetComponent<MeshCollider>();
        if (m_Collider == null)
        {
            m_Collider = gameObject.AddComponent<MeshCollider>();
        }
        var vertices = MapType.RallyMeshVertives;
        Mesh mesh = new Mesh();
        List<int> triangles = new List<int>();
        // Each step adds the triangle (i, i+1, n-1-i) over the n vertices, pairing indices from
        // the front with indices from the back.
        for (int i = 0; i < vertices.Length - 1; i++)
        {
            triangles.Add(i);
            triangles.Add(i + 1);
            triangles.Add(vertices.Length - i - 1);
        }
        mesh.vertices = vertices;
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateBounds();
        mesh.RecalculateNormals();
        m_Filter.mesh = mesh;
        m_Collider.sharedMesh = mesh;
        // A mesh collider must be convex to act as a trigger.
        m_Collider.convex = true;
        m_Collider.isTrigger = true;
        // Scale grows in odd steps: size 0 gives 1 and size 2 gives 5 on each axis.
        gameObject.transform.localScale = new Vector3(size * 2 + 1, size * 2 + 1, size * 2 + 1);
    }

    /// <summary>
    /// Reuses the key code from an earlier call and uses size 0, so the volume has scale 1.
    /// </summary>
    public void Init(Action<Collider> enterHandler, Action<Collider> exitHandler)
    {
        Init(m_KeyCode, enterHandler, exitHandler, 0);
    }

    public Collider Collider
    {
        get { return m_Collider; }
    }

    public Vector3 Offset
    {
        get { return m_Offset; }
        set
        {
            m_Offset = value;
            gameObject.transform.localPosition = m_Offset;
        }
    }

    public Vector3 Size { get; set; }

    public float Radius { get; set; }

    /// <summary>
    /// Turns off both the component and the collider; the trigger callbacks also check this flag.
    /// </summary>
    public bool Enabled
    {
        get { return this.enabled; }
        set
        {
            this.enabled = value;
            if (m_Collider != null)
                m_Collider.enabled = value;
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (Enabled && m_EnterHandler != null)
        {
            m_EnterHandler.Invoke(collider);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (Enabled && m_ExitHandler != null)
        {
            this.m_ExitHandler.Invoke(collider);
        }
    }

    public GameObject GameObject
    {
        get { return this.gameObject; }
    }

    /// <summary>
    /// The MeshFilter and its mesh stay on the GameObject; only the collider and this component are
    /// destroyed.
    /// </summary>
    public void Destroy()
    {
        this.m_KeyCode = null;
        m_EnterHandler = null;
        m_ExitHandler = null;
        if (m_Collider != null)
        {
            UnityEngine.Object.Destroy(m_Collider);
            m_Collider = null;
        }
        UnityEngine.Object.Destroy(this);
    }
}
