/*
 * Marks a game object for input hits with an Id and a tag that mirrors TagType, and adds a
 * kinematic, gravity-free Rigidbody. It adds no collider; it only uses a BoxCollider already on
 * the object.
 */
using UnityEngine;

public class InputColliderHandler : MonoBehaviour
{
    public long Id;

    public TagType m_TagType;
    public TagType TagType
    {
        get { return m_TagType; }
        set
        {
            m_TagType = value;
            gameObject.tag = m_TagType.ToString();
        }
    }

    private BoxCollider m_Collider;

    private bool m_Enabled = true;

    public void Awake()
    {
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            var rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        }

        // Without a BoxCollider, Enabled only toggles this component.
        m_Collider = gameObject.GetComponent<BoxCollider>();
    }

    public bool Enabled
    {
        get { return m_Enabled; }
        set
        {
            m_Enabled = value;
            if (m_Collider != null)
            {
                m_Collider.enabled = m_Enabled;
            }

            enabled = m_Enabled;
        }
    }
}
