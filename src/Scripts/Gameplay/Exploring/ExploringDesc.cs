/*
 * Shows a pooled text label over a map part being explored. Init builds the label from a prefab on
 * first use, moves it under the map's effect transform at the part's centre cell and starts a
 * TimerHeap timer. The timer handler rewrites the text with the battle parser's progress and a
 * cycling run of dots. Recover stops the timer, hides the label and parks it under the resource
 * cache transform until the pool calls Init again.
 */
using UnityEngine;
using TMPro;

public class ExploringDesc : IPoolInstance {
    private GameObject m_Root;
    private TextMeshPro m_Text;
    private uint m_TimerId;
    private ExploreVo m_Vo;
    private int m_DotCount;
    private const int DotMax = 3;
    private const string ResName = "ExploringTextMesh";

    public void Init(ExploreVo exploreVo) {
        m_Vo = exploreVo;
        
        // The prefab is instantiated only on the first Init; later Inits of a pooled instance
        // reuse the same root and TextMeshPro component.
        if(m_Root == null) {
            Object prefab = Singleton<GameResMgr>.Instance.GetPrefab(ResName, PrefabSubFolderName.MapTiles);
            m_Root = Object.Instantiate(prefab) as GameObject;
            m_Text = m_Root.transform.Find("Text").GetComponent<TextMeshPro>();
        }
        MapPartVo vo = Model<MapModel, MapModelEventType>.Instance.GetMapPart(m_Vo.Id);
        m_Root.transform.SetParent(Model<MapModel, MapModelEventType>.Instance.EffectTransform);
        m_Root.SetActive(true);

        Vector2 pos = vo.PartRect.center;
        Vector2Int iso = new Vector2Int((int)pos.x, (int)pos.y);
        Vector3 target = Singleton<MapManager>.Instance.GetWorldPosition(iso);
        m_Root.transform.position = target;

        // Any timer left from an earlier Init is removed before the new one is added, so one label
        // never runs two handlers; the dot count also restarts at zero.
        ClearTimer();
        m_TimerId = Singleton<TimerHeap>.Instance.AddTimer(1, TimerHandler);
    }

    private void ClearTimer() {
        m_DotCount = 0;
        if(m_TimerId > 0) {
            Singleton<TimerHeap>.Instance.RemoveTimer(m_TimerId);
            m_TimerId = 0;
        }
    }

    private void TimerHandler() {
        IBattleParser parser = Singleton<BattleManager>.Instance.GetParser(m_Vo.ConfigVo.Index);
        // With no parser for this config index, the text is left as is and the dot count does not
        // advance.
        if(parser != null) {
            string dot = "";
            for(int i = 0; i < m_DotCount; i++) {
                dot += ".";
            }
            // Progress is scaled by 100 and floored, so 0.457 shows 45%; the dot count then steps
            // 0, 1, 2, 3, 0, giving at most DotMax dots.
            m_Text.text = "探索中(" + Mathf.FloorToInt(parser.Progress * 100f) + "%)" + dot;
            if(m_DotCount >= DotMax) {
                m_DotCount = 0;
            } else {
                m_DotCount += 1;
            }
        }
    }

    public void Impl() {

    }

    public void Recover() {
        ClearTimer();
        m_Root.SetActive(false);
        m_Root.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
    }
}
