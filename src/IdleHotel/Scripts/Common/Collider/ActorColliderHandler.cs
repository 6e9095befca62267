/*
 * Gives an actor's game object a small sphere collider and a kinematic, gravity-free Rigidbody, so
 * it takes part in physics contacts without being moved by forces. The object carries the actor Id
 * and a tag that mirrors TagType. Awake must run before Offset is set, because the setter writes
 * to the collider.
 */
using UnityEngine;

public class ActorColliderHandler : MonoBehaviour
{
    public long Id;

    public TagType m_TagType;
    public TagType TagType
    {
        get { return m_TagType; }
        set
        {
            m_TagType = value;
            // The tag is the enum name, so each TagType name must exist as a tag in the project.
            gameObject.tag = m_TagType.ToString();
        }
    }

    private SphereCollider m_Collider;

    private bool m_Enabled = true;

    private Vector3 m_Offset;

    public void Awake()
    {
        if (gameObject.GetComponent<Rigidbody>() == null)
        {
            var rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.isKinematic = true;
        }

        if (gameObject.GetComponent<SphereCollider>() == null)
        {
            m_Collider = gameObject.AddComponent<SphereCollider>();

        }
        else
        {
            m_Collider = gameObject.GetComponent<SphereCollider>();
        }

        // Every actor collider gets the same 0.15 radius, whether the collider was just added or
        // already existed.
        m_Collider.radius = 0.15f;


    }

    public Vector3 Offset
    {
        get { return m_Offset; }
        set
        {
            m_Offset = value;
            m_Collider.center = Offset;
        }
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

            // Disabling also turns off this component, not only the collider.
            enabled = m_Enabled;
        }
    }
}
