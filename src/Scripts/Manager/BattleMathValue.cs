/*
 * Shows a damage number as a TextMeshPro label under a given parent; the label rises and then
 * dispatches Complete with itself as the argument. The label object is created on first Play and
 * reused. Recover kills the running tween, hides the label and drops listeners for pooling.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// 战斗伤害数字：在目标位置显示数值，上飘后派发Complete
/// </summary>
public class BattleMathValue : EventListener<BattleMathType>, IPoolInstance
{
    private const float PlayTime = 0.8f;
    private const float MoveHeight = 0.4f;

    private GameObject m_GameObject;
    private TextMeshPro m_Text;
    private Tweener m_Tweener;

    public void Play(int value, Transform parent, Vector3 position, float scale)
    {
        if (m_GameObject == null)
        {
            m_GameObject = new GameObject("BattleMathValue");
            m_Text = m_GameObject.AddComponent<TextMeshPro>();
        }
        m_GameObject.SetActive(true);
        // Parent, position and scale are set on every play, because a pooled instance can be shown
        // under a different parent.
        m_GameObject.transform.SetParent(parent);
        m_GameObject.transform.position = position;
        m_GameObject.transform.localScale = Vector3.one * scale;
        m_Text.text = value.ToString();
        // Rises MoveHeight (0.4) from the given world position over PlayTime (0.8 seconds).
        m_Tweener = m_GameObject.transform.DOMoveY(position.y + MoveHeight, PlayTime).OnComplete(PlayCompleteHandler);
    }

    private void PlayCompleteHandler()
    {
        m_Tweener = null;
        DispatchEvent(BattleMathType.Complete, this);
    }

    public void Impl()
    {
    }

    public void Recover()
    {
        if (m_Tweener != null)
        {
            // Killing the tween skips its completion callback, so a recovered value never
            // dispatches Complete.
            m_Tweener.Kill();
            m_Tweener = null;
        }
        if (m_GameObject != null)
        {
            m_GameObject.SetActive(false);
        }
        ClearEventListener();
    }
}
