/*
 * Forwards Unity trigger enter and exit events on this GameObject's SphereCollider to the two
 * callbacks given in Init. Init reuses an existing SphereCollider or adds one set as a trigger,
 * then pushes the stored Enabled flag onto it. That flag starts false, so the collider ends up
 * disabled unless Enabled was set true before Init or is set afterwards. Offset and Radius reach
 * the collider only when set after Init, because Init does not reapply them.
 */
using System;
using UnityEngine;

public class SphereColliderHandler : MonoBehaviour, IColliderHandler
{
    private Action<Collider> m_EnterHandler;
    private Action<Collider> m_ExitHandler;
    private SphereCollider m_Collider;
    private Vector3 m_Offset;
    private float m_Radius;
    private bool m_IsEnabled;

    public void Init(Action<Collider> enterHandler, Action<Collider> exitHandler)
    {
        m_EnterHandler = enterHandler;
        m_ExitHandler = exitHandler;

        // An existing collider keeps its own isTrigger setting; only a newly added one is made a
        // trigger.
        m_Collider = gameObject.GetComponent<SphereCollider>();
        if (m_Collider == null)
        {
            m_Collider = gameObject.AddComponent<SphereCollider>();
            m_Collider.isTrigger = true;
        }
        // Re-assigns the flag so the setter, now that m_Collider exists, copies it onto the
        // collider.
        Enabled = Enabled;
    }

    public Vector3 Offset
    {
        get { return m_Offset; }
        set
        {
            m_Offset = value;
            if (m_Collider != null)
            {
                m_Collider.center = m_Offset;
            }
        }
    }

    public float Radius
    {
        get { return m_Radius; }
        set
        {
            m_Radius = value;
            if (m_Collider != null)
            {
                m_Collider.radius = m_Radius;
            }
        }
    }

    /// <summary>
    /// Only stored; nothing in this class reads it, since a sphere is sized by Radius.
    /// </summary>
    public Vector3 Size { get; set; }
    public Collider Collider { get { return m_Collider; } }
    public bool Enabled
    {
        get { return m_IsEnabled; }
        set
        {
            m_IsEnabled = value;
            if (m_Collider != null)
            {
                m_Collider.enabled = value;
            }
        }
    }

    /// <summary>
    /// Unity calls this for trigger contacts; a null callback from Init makes the event a no-op.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if (m_EnterHandler != null)
        {
            m_EnterHandler(collider);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (m_ExitHandler != null)
        {
            m_ExitHandler(collider);
        }
    }
}
