/*
 * Shows one pooled progress head per worker actor id inside a RectTransform laid out by a
 * GridLayoutGroup, resizing that container to fit the head count and hiding it when none remain.
 * Init binds the container and must run before AddWorker, RemoveWorker or Clear, since UpdateSize
 * reads the rect and the grid. Heads are taken from PoolManager on add and handed back on remove
 * or Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildWorkHandler
{
    /// <summary>
    /// Heads keyed by actor id; the entry count drives UpdateSize.
    /// </summary>
    private Dictionary<long, RiskerProgressHeadHandler> m_Store = new Dictionary<long, RiskerProgressHeadHandler>();

    private RectTransform m_RectTransform;
    private GridLayoutGroup m_GridLayout;

    public void Init(Transform root)
    {
        if (root == null)
        {
            return;
        }

        m_RectTransform = (RectTransform)root;
        m_GridLayout = m_RectTransform.GetComponent<GridLayoutGroup>();
        UpdateSize();
    }

    public void AddWorker(long id)
    {
        // A repeated id is ignored, so each actor gets at most one head.
        if (m_Store.ContainsKey(id))
        {
            return;
        }

        // Only resident actors get a head; a missing actor or another kind of actor leaves the
        // store unchanged.
        var actor = MapManager.Instance.GetActor(id) as ResidentActor;
        if (actor != null)
        {
            var handler = PoolManager.Instance.Impl<RiskerProgressHeadHandler>();
            handler.Init(actor, m_RectTransform);
            handler.AddEventListener(RiskerProgreesEventType.Complete, CompleteHandler);
            m_Store.Add(id, handler);
            UpdateSize();
        }
    }

    public void RemoveWorker(long id)
    {
        if (m_Store.ContainsKey(id))
        {
            var temp = m_Store[id];
            m_Store.Remove(id);

            PoolManager.Instance.Recover(temp);
            UpdateSize();
        }
    }

    private void CompleteHandler(IEventListener<RiskerProgreesEventType> target, object args = null)
    {

    }

    private void UpdateSize()
    {
        var count = m_Store.Count;
        if (count <= 0)
        {
            // With nothing to show, the container is hidden and its size is left as it was.
            m_RectTransform.gameObject.SetActive(false);

            return;
        }
        else
        {
            m_RectTransform.gameObject.SetActive(true);
        }

        var width = 0f;
        var height = 0f;
        if (m_GridLayout.startAxis == GridLayoutGroup.Axis.Vertical)
        {
            // Grows along one axis with the head count: for a vertical start axis, cells 80 wide,
            // padding 10 and 10 and spacing 5, three heads give 80*3 + 20 + 5*2 = 270, while the
            // other axis keeps its current size.
            width = m_GridLayout.cellSize.x * count + m_GridLayout.padding.left + m_GridLayout.padding.right + m_GridLayout.spacing.x * (count - 1);
            height = m_RectTransform.sizeDelta.y;
        }
        else
        {
            width = m_RectTransform.sizeDelta.x;
            height = m_GridLayout.cellSize.y * count + m_GridLayout.padding.top + m_GridLayout.padding.bottom + m_GridLayout.spacing.y * (count - 1);
        }

        m_RectTransform.sizeDelta = new Vector2(width, height);

    }

    public void Clear()
    {
        if (m_Store.Count > 0)
        {
            foreach (var item in m_Store)
            {
                PoolManager.Instance.Recover(item.Value);
            }

            m_Store.Clear();
        }
        // Runs even when the store was already empty, so the container always ends up hidden.
        UpdateSize();
    }
}
