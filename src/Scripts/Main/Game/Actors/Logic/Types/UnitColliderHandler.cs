/*
 * Gives a unit a trigger sphere collider and a Rigidbody without gravity, both added in Awake.
 * Radius, offset, tag and enabled state are kept in fields and applied to those components once
 * they exist. Awake reapplies them by assigning each property to itself. When enabled, position
 * and rotation go through the Rigidbody; when disabled, the body is frozen and the transform is
 * also written directly.
 */
using UnityEngine;

public class UnitColliderHandler : MonoBehaviour
{
    // 参照物
    public long Id;
    private bool m_Enabled = true;
    // Rigidbody 物体
    private Rigidbody m_Rigidbody;
    // 区域
    private SphereCollider m_Collider;
    // 碰撞体类型
    public TagType m_TagType;
    private Vector3 m_Offset;
    private float m_Radius;
    private Vector3 m_Position;
    private Vector3 m_Rotation;

    public void Init()
    {
        m_Position = Vector3.zero;
        m_Rotation = Vector3.zero;
    }

    public void Awake()
    {
        m_Rigidbody = gameObject.AddComponent<Rigidbody>();
        m_Rigidbody.useGravity = false;
        m_Rigidbody.isKinematic = false;
        m_Collider = gameObject.AddComponent<SphereCollider>();
        m_Collider.isTrigger = true;
        // These self-assignments push values set before Awake into the newly added components.
        TagType = TagType;
        Offset = Offset;
        Radius = Radius;
        Enabled = Enabled;
    }

    public void Start()
    {
        // Reapplies the last position set (zero after Init), then the enabled state.
        Position = m_Position;
        Enabled = Enabled;
    }

    public float Radius
    {
        get
        {
            return m_Radius;
        }
        set
        {
            m_Radius = value;
            if (m_Collider != null)
            {
                m_Collider.radius = m_Radius;
            }
        }
    }

    public Vector3 Offset
    {
        get
        {
            return m_Offset;
        }
        set
        {
            m_Offset = value;
            if (m_Collider != null)
            {
                m_Collider.center = m_Offset;
            }
        }
    }
    public TagType TagType
    {
        get
        {
            return m_TagType;
        }
        set
        {
            m_TagType = value;
            // The enum name becomes the GameObject tag, so every TagType name used must be a tag
            // defined in the project, or Unity throws.
            gameObject.tag = m_TagType.ToString();
        }
    }

    public bool Enabled
    {
        get
        {
            return m_Enabled;
        }

        set
        {
            m_Enabled = value;
            if(m_Rigidbody != null)
            {
                if(m_Enabled)
                {
                    m_Rigidbody.constraints = RigidbodyConstraints.None;
                }
                else
                {
                    // Disabled freezes every position and rotation axis; the collider is also
                    // switched off below.
                    m_Rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ |
                    RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
            }
            if (m_Collider != null)
            {
                m_Collider.enabled = m_Enabled;
            }
        }
    }

    public Vector3 Position
    {
        get
        {
            // Enabled reads the Rigidbody's position; disabled reads the transform.
            if(m_Enabled && m_Rigidbody != null)
            {
                return m_Rigidbody.position;
            }
            else
            {
                return transform.position;
            }
        }

        set
        {
            m_Position = value;
            // When disabled, the transform is also set directly so the object moves at once. When
            // enabled, it moves only through Rigidbody.MovePosition.
            if (m_Enabled == false)
            {
                if(m_Rigidbody != null)
                {
                    m_Rigidbody.MovePosition(m_Position);
                }
                transform.position = m_Position;
                return;
            }
            if (m_Rigidbody != null)
            {
                m_Rigidbody.MovePosition(m_Position);
            }
        }
    }

    public Vector3 Rotation
    {
        get
        {
            // Enabled returns the Rigidbody's world rotation; disabled returns the transform's
            // local Euler angles, which is what the setter writes in that case.
            if (m_Enabled && m_Rigidbody != null)
            {
                return m_Rigidbody.rotation.eulerAngles;
            }
            else
            {
                return transform.localEulerAngles;
            }
        }

        set
        {
            m_Rotation = value;
            if (m_Enabled == false)
            {
                if (m_Rigidbody != null)
                {
                    m_Rigidbody.MoveRotation(Quaternion.Euler(m_Rotation));
                }
                transform.localEulerAngles = m_Rotation;
                return;
            }
            if (m_Rigidbody != null)
            {
                m_Rigidbody.MoveRotation(Quaternion.Euler(m_Rotation));
            }
        }
    }

    public void OnDestroy()
    {
        // Destroys the components added in Awake and nulls the references, so later property
        // setters skip them.
        if(m_Collider != null)
        {
            Destroy(m_Collider);
            m_Collider = null;
        }

        if(m_Rigidbody != null)
        {
            Destroy(m_Rigidbody);
            m_Rigidbody = null;
        }
    }
}
