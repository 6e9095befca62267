/*
 * Keeps a HUD object over a scene object. Each LateUpdate it projects the target's position plus
 * Offset through the scene camera to the screen, then back through the HUD camera into HUD world
 * space. It does nothing until Target, HUDCamera and TargetCamera have all been assigned through
 * their properties.
 */
using UnityEngine;

public class HUDFollower : MonoBehaviour
{ 
    [SerializeField]
    private Transform m_Target;                                            //目标对象
    [SerializeField]
    private UnityEngine.Camera m_HUDCamera;                                        //HUD摄像机
    [SerializeField]
    private UnityEngine.Camera m_TargetCamera;                                    //场景摄像机
    [SerializeField]
    private Vector3 m_Offset = Vector3.zero;                               //目标偏移

    public Transform Target
    {
        get
        {
            return m_Target;
        }
        set
        {
            m_Target = value;
        }
    }

    public UnityEngine.Camera HUDCamera
    {
        get
        {
            return m_HUDCamera;
        }
        set
        {
            m_HUDCamera = value;
        }
    }

    public UnityEngine.Camera TargetCamera
    {
        get
        {
            return m_TargetCamera;
        }
        set
        {
            m_TargetCamera = value;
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
            this.m_Offset = value;
        }
    }



    private void Awake()
    {
        // Any target and cameras set in the Inspector are discarded here, so they must be assigned
        // in code after Awake. Offset keeps its serialized value.
        m_Target = null;
        m_HUDCamera = null;
        m_TargetCamera = null;
    }

    /// <summary>
    /// LateUpdate runs after the target has moved in Update, so the HUD does not lag a frame behind
    /// it.
    /// </summary>
    private void LateUpdate()
    {
        if (m_Target == null)
        {
            return;
        }
        if (m_HUDCamera == null)
        {
            return;
        }
        if (m_TargetCamera == null)
        {
            return;
        }
        //坐标转换
        Vector3 worldPos = this.Target.transform.position + this.Offset;
        Vector3 screenPos = m_TargetCamera.WorldToScreenPoint(worldPos);
        Vector3 uiPos = m_HUDCamera.ScreenToWorldPoint(screenPos);
        // Z is flattened to 0 so the HUD element stays on the HUD plane whatever depth the
        // conversion returns.
        uiPos.z = 0.0f;
        // Writing the transform only when the position changes skips needless transform updates
        // for a still target.
        if (transform.position == uiPos)
        {
            return;
        }
        transform.position = uiPos;
    }
}
