/*
 * Logs the other object's name through LogMgr whenever Unity reports that a trigger or a physics
 * collision has started or ended on this object.
 */
using UnityEngine;

public class TestCollider : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

   private void OnTriggerEnter(Collider collider)
    {
        Singleton<LogMgr>.Instance.Log("OnTriggerEnter", collider.name);
    }

    private void OnTriggerExit(Collider collider)
    {
        Singleton<LogMgr>.Instance.Log("OnTriggerExit", collider.name);
    }

    /// <summary>
    /// Collision callbacks receive a Collision rather than a Collider, so the name comes from the
    /// other collision's GameObject.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        Singleton<LogMgr>.Instance.Log("OnCollisionEnter", collision.gameObject.name);
    }

    private void OnCollisionExit(Collision collision)
    {
        Singleton<LogMgr>.Instance.Log("OnCollisionExit", collision.gameObject.name);
    }
}
