/*
 * Keeps one stage object for each StageType and switches between them. Init registers the Login
 * and Game stages. ChangeStage exits the current stage, looks up the new one and enters it with
 * the enum member's name as the scene name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageManager : Singleton<StageManager>
{
    /// <summary> 场景集合 </summary>
    private Dictionary<StageType, IStage> m_StageDic = new Dictionary<StageType, IStage>();
    /// <summary> 当前场景对象 </summary>
    private IStage m_CurStage;
    private StageType m_CurStageType;

    public StageType CurStageType
    {
        get { return m_CurStageType; }
    }
    /// <summary>
    /// Safe to call more than once: a type that is already registered keeps its existing stage
    /// object.
    /// </summary>
    public void Init()
    {
        if (!m_StageDic.ContainsKey(StageType.Login))
        {
            m_StageDic.Add(StageType.Login, new LoginStage());
        }

        if (!m_StageDic.ContainsKey(StageType.Game))
        {
            m_StageDic.Add(StageType.Game, new GameMapStage());
        }
    }

    public bool ChangeStage(StageType type, System.Action callback = null)
    {
        // The old stage is exited before the lookup. A failed lookup therefore leaves no current
        // stage and returns false, and CurStageType keeps its previous value.
        if (m_CurStage != null)
        {
            m_CurStage.Exit();
            m_CurStage = null;
        }
        m_StageDic.TryGetValue(type, out m_CurStage);

        if (m_CurStage == null)
        {
            Debug.LogWarning("切换场景失败，不存在对应的场景：" + type);
            return false;
        }

        if (m_CurStage != null)
        {
            // StageType.Game loads the scene named "Game", so each enum member must match a scene
            // name.
            m_CurStage.Enter(type.ToString(), callback);
            m_CurStageType = type;
        }
        return true;
    }
}
