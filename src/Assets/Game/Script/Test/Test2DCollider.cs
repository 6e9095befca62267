/*
 * Adds a kinematic 2D body and a circle collider to its GameObject on wake-up, and logs every 2D
 * trigger and collision enter or exit with the other object's name.
 */
using UnityEngine;

public class Test2DCollider : MonoBehaviour
{
    private Rigidbody2D m_RigidBody;
    private CircleCollider2D m_Collider;

    private void Awake()
    {
        // A kinematic body is moved by script, not by forces; simulated must be true for it to
        // take part in contacts.
        m_RigidBody = gameObject.AddComponent<Rigidbody2D>();
        m_RigidBody.bodyType = RigidbodyType2D.Kinematic;
        m_RigidBody.simulated = true;
        m_Collider = gameObject.AddComponent<CircleCollider2D>();
        // The circle has radius 1.8 and sits 1.667 units above the object's pivot.
        m_Collider.radius = 1.8f;
        m_Collider.offset = new Vector2(0, 1.667f);
        // MovePosition is applied at the next physics step rather than at once, so these calls do
        // not move the object during Awake itself.
        m_RigidBody.MovePosition(new Vector2(1, 1));
        m_RigidBody.MovePosition(new Vector2(-1, 1));
        m_RigidBody.MovePosition(new Vector2(1, -1));
        Singleton<LogMgr>.Instance.Log("Awake");
    }

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        Singleton<LogMgr>.Instance.Log("OnTriggerEnter", collider.name);
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        Singleton<LogMgr>.Instance.Log("OnTriggerExit", collider.name);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Singleton<LogMgr>.Instance.Log("OnCollisionEnter", collision.gameObject.name);
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        Singleton<LogMgr>.Instance.Log("OnCollisionExit", collision.gameObject.name);
    }
}
