/*
 * Groups idea configs by state and maps each actor type to a default state. Init builds both
 * tables once, keeping only configs flagged IsDefault. GetIdeaList calls Init itself, but
 * GetDefaultIdeaState does not, so Init must run before that lookup.
 */
using System.Collections.Generic;

public class IdeaManager : Singleton<IdeaManager>
{
    private Dictionary<IdeaStateType, List<Actor.IdeaParserConfigLO>> m_IdeaStore;
    private Dictionary<ActorType, IdeaStateType> m_DefaultIdeaStore;

    public void Init()
    {
        // The null check makes repeated Init calls cheap, but configs added after the first call
        // are never picked up.
        if (m_IdeaStore == null)
        {
            m_IdeaStore = new Dictionary<IdeaStateType, List<Actor.IdeaParserConfigLO>>();
            using (var it = Actor.IdeaParserConfigLO.Dictionary.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    if (it.Current.Value.IsDefault)
                    {
                        if (!m_IdeaStore.ContainsKey(it.Current.Value.State))
                        {
                            m_IdeaStore.Add(it.Current.Value.State, new List<Actor.IdeaParserConfigLO>());
                        }
                        m_IdeaStore[it.Current.Value.State].Add(it.Current.Value);
                    }
                }
            }
        }

        if (m_DefaultIdeaStore == null)
        {
            m_DefaultIdeaStore = new Dictionary<ActorType, IdeaStateType>()
            {
                {ActorType.Risker, IdeaStateType.Idle },
                {ActorType.Visitor, IdeaStateType.Visitor },
                {ActorType.VisitorBus, IdeaStateType.VisitorBus },
                {ActorType.WildEnemy, IdeaStateType.WildEnemy },
                {ActorType.BattleEnemy, IdeaStateType.BattleEnemy },
                {ActorType.BattleBox, IdeaStateType.BattleBox },
            };
        }
    }

    public IdeaStateType GetDefaultIdeaState(ActorType type)
    {
        // The indexer throws KeyNotFoundException for any ActorType outside the six mapped in
        // Init.
        return m_DefaultIdeaStore[type];
    }

    public List<Actor.IdeaParserConfigLO> GetIdeaList(IdeaStateType stateType)
    {
        Init();
        if (m_IdeaStore.ContainsKey(stateType))
        {
            return m_IdeaStore[stateType];
        }
        // Returns null, not an empty list, when no default config has this state.
        return null;
    }
}
