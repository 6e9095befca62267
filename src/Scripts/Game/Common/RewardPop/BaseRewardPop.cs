/*
 * Shows a floating TextMeshPro label at a world position that rises and then reports completion.
 * Play builds the text from the subclass's GetPrefix and GetValue, colors it and tweens it upward.
 * When the tween finishes it dispatches Complete with itself as the argument, which
 * RewardPopManager uses to recover it. Impl and Recover prepare and reset the instance for
 * pooling.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 奖励弹出：在世界坐标处显示 前缀+数值 的文字，上飘后结束并派发Complete
/// </summary>
public abstract class BaseRewardPop : EventListener<RewardPopEventType>, IRewardPopElm
{
    private const float PlayTime = 1f;
    private const float MoveHeight = 0.5f;

    private GameObject m_GameObject;
    private TextMeshPro m_Text;
    private Tweener m_Tweener;
    private string m_Id;

    protected int m_Value;
    protected bool m_IsCrit;

    /// <summary>
    /// 文字颜色
    /// </summary>
    public Color Color { get; set; }

    public string Id
    {
        get { return m_Id; }
    }

    public void Play(string id, Vector3 offset, int value, bool isCrit)
    {
        // Only this overload sets the crit flag. Calling the three-argument Play directly keeps
        // whatever flag was left until Recover clears it.
        m_IsCrit = isCrit;
        Play(id, offset, value);
    }

    public virtual void Play(string id, Vector3 offset, int value)
    {
        m_Id = id;
        m_Value = value;
        // The GameObject and text component are built lazily on first play, kept across pool
        // cycles, and parented under the manager's Root.
        if (m_GameObject == null)
        {
            m_GameObject = new GameObject("RewardPop");
            m_Text = m_GameObject.AddComponent<TextMeshPro>();
            m_GameObject.transform.SetParent(Singleton<RewardPopManager>.Instance.Root);
        }
        m_GameObject.SetActive(true);
        m_Text.text = GetPrefix() + GetValue();
        m_Text.color = Color;
        m_GameObject.transform.position = offset;
        // Rises MoveHeight (0.5) above the start over PlayTime (1 second).
        m_Tweener = m_GameObject.transform.DOMoveY(offset.y + MoveHeight, PlayTime).OnComplete(PlayCompleteHandler);
    }

    private void PlayCompleteHandler()
    {
        m_Tweener = null;
        // Passes itself as the event argument; listeners cast it back to IRewardPopElm.
        DispatchEvent(RewardPopEventType.Complete, this);
    }

    public void Stop()
    {
        if (m_Tweener != null)
        {
            // Killing the tween skips its completion callback, so a stopped pop never dispatches
            // Complete.
            m_Tweener.Kill();
            m_Tweener = null;
        }
        if (m_GameObject != null)
        {
            m_GameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 前缀
    /// </summary>
    protected abstract string GetPrefix();

    /// <summary>
    /// 数值文字
    /// </summary>
    protected abstract string GetValue();

    public virtual void Impl()
    {
        // Each reuse starts from white text; an override that skips the base keeps the previous
        // color.
        Color = Color.white;
    }

    public virtual void Recover()
    {
        Stop();
        // Dropping listeners here keeps the manager's Complete handler from carrying over into the
        // next use.
        ClearEventListener();
        m_Id = null;
        m_Value = 0;
        m_IsCrit = false;
    }
}
