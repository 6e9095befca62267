/*
 * Shows a text bubble under an actor and hides it again after a timer. Init builds the prefab
 * instance once and reapplies the stored Desc, Offset and Visible, so these can be set before
 * Init. Setting a non-empty Desc while Visible activates the object and restarts a TimerHeap timer
 * whose callback clears Desc, which hides it. Recover resets the state for pooling but keeps the
 * GameObject and text component, so the next Init reuses them instead of instantiating again.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// 角色聊天弹出
/// </summary>
public class ActorChatPop : IPoolInstance
{
    private GameObject m_GameObject;
    private TextMeshPro m_Text;
    private Transform m_Parent;
    private Vector3 m_Offset;

    private string m_Desc;
    private bool m_Visible;

    /// <summary>
    /// Id of the pending hide timer; 0 means no timer is pending.
    /// </summary>
    private uint m_TimeId;

    private const string ResName = "ActorChatPopGo";
    /// <summary>
    /// Delay handed to TimerHeap.CallLater before the bubble clears itself.
    /// </summary>
    private const int PlayTime = 2;

    public void Init(Transform parent)
    {
        m_Parent = parent;
        if (m_GameObject == null)
        {
            var prefab = Singleton<GameResMgr>.Instance.GetPrefab(ResName, PrefabSubFolderName.Actors);
            m_GameObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
        }
        if (m_Text == null)
        {
            // Expects the prefab to have a child named ActorChatPop with a child named Text that
            // carries the TextMeshPro.
            m_Text = m_GameObject.transform.Find("ActorChatPop").Find("Text").GetComponent<TextMeshPro>();
        }

        // Parenting happens before Offset is reapplied, so the localPosition it sets is relative
        // to the new parent.
        m_GameObject.transform.SetParent(m_Parent);

        Desc = m_Desc;
        Offset = m_Offset;
        // Re-runs the setter to sync the object; if Visible is false it also clears m_Desc, so
        // text set before Init while hidden is dropped.
        Visible = Visible;
    }

    public string Desc
    {
        get { return m_Desc; }
        set
        {
            m_Desc = value;
            if (m_Text != null)
            {
                m_Text.text = m_Desc;
            }

            // Every assignment that shows the bubble, even of the same text, restarts the hide
            // timer.
            UpdateVisible();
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
            if (m_GameObject != null)
            {
                m_GameObject.transform.localPosition = m_Offset;
            }
        }
    }

    public bool Visible
    {
        get { return m_Visible; }
        set
        {
            m_Visible = value;
            if (m_Visible == false)
            {
                // Hiding discards the text, so showing the bubble again needs a new Desc.
                m_Desc = null;
            }
            UpdateVisible();
        }
    }

    private void UpdateVisible()
    {
        if (m_GameObject == null)
        {
            return;
        }

        if (!String.IsNullOrEmpty(m_Desc) && m_Visible)
        {
            // Cancels any earlier timer so only the latest text's delay counts.
            ClearDelayTime();
            m_TimeId = Singleton<TimerHeap>.Instance.CallLater(PlayTime, DelayTimeHandler);
            if (m_GameObject.activeSelf == false)
            {
                m_GameObject.SetActive(true);
            }
        }
        else
        {
            if (m_GameObject.activeSelf == true)
            {
                m_GameObject.SetActive(false);
            }
        }
    }

    private void ClearDelayTime()
    {
        if (m_TimeId > 0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimeId);
            m_TimeId = 0;
        }
    }

    private void DelayTimeHandler()
    {
        // Goes through the Desc setter, which deactivates the object; m_TimeId is zeroed here
        // because this timer has already fired.
        Desc = null;
        m_TimeId = 0;
    }

    public void Impl()
    {

    }

    public void Recover()
    {
        // Stops the pending timer so its callback cannot clear Desc after the instance is
        // recovered.
        ClearDelayTime();

        m_Offset = Vector3.zero;
        m_Visible = false;
        m_Parent = null;
        m_Desc = null;
    }
}
