/*
 * Tracks a level for each defense technology, keeps it in the user cache and charges resources to
 * raise it. InitModelCacheData must run first. It restores or creates the level store, seeds
 * missing technologies at level 1, and builds the building-type map that GetLevel(BuildType)
 * reads. AddLevel checks the level cap and the cost for the technology's defense type, then spends
 * the resources, stores the new level, passes it to BattleModel and raises an Upgrade event.
 * GetUpgradeCostInfo reads the same cost columns, so a panel can show what AddLevel would charge.
 */
using System.Collections.Generic;
using Defense;

/// <summary>
/// 防御 Model
/// </summary>
public class DefenseModel : Model<DefenseModel, DefenseModelEventType>
{
    private DefenseModelVo m_ModelVo;
    /// <summary>
    /// Highest reachable level, taken as the number of rows in the level config, so levels run from
    /// 1 up to that count.
    /// </summary>
    private int m_MaxLevel = 0;
    /// <summary>
    /// Maps each building type to a defense technology id. It is filled once, and the null check
    /// keeps it in place across ClearCacheData.
    /// </summary>
    private Dictionary<BuildType, int> m_BuildTypeRelation;

    public override string ModelName
    {
        get { return "DefenseModel"; }
    }

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<DefenseModelVo>(ModelName);
        if (m_ModelVo == null)
        {
            m_ModelVo = new DefenseModelVo();
        }

        // Technologies already in the cache keep their stored level. Only ids missing from the
        // store start at level 1, so config rows added later still get an entry.
        foreach (var item in DefenseTechConfigLO.Dictionary)
        {
            if (!m_ModelVo.LevelStore.ContainsKey(item.Value.id))
                m_ModelVo.LevelStore.Add(item.Value.id, 1);
        }

        m_MaxLevel = DefenseLevelConfigLO.Dictionary.Count;

        if (m_BuildTypeRelation == null)
        {
            m_BuildTypeRelation = new Dictionary<BuildType, int>();
            m_BuildTypeRelation.Add(BuildType.Wall, GetIdFromDefenseType(DefenseBuildType.Wall));
            m_BuildTypeRelation.Add(BuildType.ArrowTower, GetIdFromDefenseType(DefenseBuildType.ArrowTower));
            m_BuildTypeRelation.Add(BuildType.GunTower, GetIdFromDefenseType(DefenseBuildType.GunTower));
            m_BuildTypeRelation.Add(BuildType.CannonTower, GetIdFromDefenseType(DefenseBuildType.CannonTower));
            // BuildType.Null is paired with the Common technology, and GetLevel(BuildType) uses
            // this entry for any building type not listed here.
            m_BuildTypeRelation.Add(BuildType.Null, GetIdFromDefenseType(DefenseBuildType.Common));
        }
    }

    /// <summary>
    /// 从DefenseBuildType中获取Id
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private int GetIdFromDefenseType(DefenseBuildType type)
    {
        // The first technology whose Type matches wins. A result of 0 means no row has that type,
        // and GetLevel(BuildType) then reports level 0.
        foreach (var item in DefenseTechConfigLO.Dictionary)
        {
            if (item.Value.Type == type)
                return item.Key;
        }
        return 0;
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="id"></param>
    /// <param name="addLevel"></param>
    public void AddLevel(int id, int addLevel)
    {
        if (!m_ModelVo.LevelStore.ContainsKey(id))
        {
            return;
        }

        // Unknown ids and a zero step leave the level, the resources and the events untouched.
        if (addLevel.Equals(0))
        {
            return;
        }

        int curLevel = m_ModelVo.LevelStore[id];
        int maxLevel = DefenseLevelConfigLO.Dictionary.Count;

        // Example: current level 3, a step of 1 and ten level rows give a target of 4. A target of
        // 11 would show the max-level popup and stop.
        int tarLevel = curLevel + addLevel;
        if (tarLevel > maxLevel)
        {
            Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Defense_Pop_MaxLevel"));
            return;
        }

        DefenseTechConfigLO defenseTechLo = DefenseTechConfigLO.Get(id);

        RewardList upgradeCost = null;
        // The cost comes from the row of the current level, not the target level. The column is
        // chosen by the technology's defense type.
        DefenseLevelConfigLO defenseLevelLoCur = DefenseLevelConfigLO.Get(curLevel);
        bool isCanUpgrade = true;
        switch (defenseTechLo.Type)
        {
            case DefenseBuildType.Common:
                upgradeCost = RewardModel.Instance.GetRewardList(defenseLevelLoCur.BuildUpgradeCost, 1);
                if (!upgradeCost.CheckEnoughCost())
                    isCanUpgrade = false;
                break;
            case DefenseBuildType.Wall:
                upgradeCost = RewardModel.Instance.GetRewardList(defenseLevelLoCur.WallUpgradeCost, 1);
                if (!upgradeCost.CheckEnoughCost())
                    isCanUpgrade = false;
                break;
            case DefenseBuildType.ArrowTower:
                upgradeCost = RewardModel.Instance.GetRewardList(defenseLevelLoCur.ArrowTowerUpgradeCost, 1);
                if (!upgradeCost.CheckEnoughCost())
                    isCanUpgrade = false;
                break;
            case DefenseBuildType.GunTower:
                upgradeCost = RewardModel.Instance.GetRewardList(defenseLevelLoCur.GunTowerUpgradeCost, 1);
                if (!upgradeCost.CheckEnoughCost())
                    isCanUpgrade = false;
                break;
            case DefenseBuildType.CannonTower:
                upgradeCost = RewardModel.Instance.GetRewardList(defenseLevelLoCur.CannonTowerUpgradeCost, 1);
                if (!upgradeCost.CheckEnoughCost())
                    isCanUpgrade = false;
                break;
        }

        // upgradeCost stays null when the type matches no case, and that is reported with the same
        // not-enough-resources popup.
        if (upgradeCost == null || !isCanUpgrade)
        {
            Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Defense_Pop_NotEnoughResUpgrade"));
            return;
        }
        // The gold part of the cost is logged as a negative amount before CostIn spends the whole
        // list.
        Model<UserModel, UserModelEventType>.Instance.AddOtherCostLog(-upgradeCost.GetAmount(RewardType.Gold));
        upgradeCost.CostIn();
        m_ModelVo.LevelStore[id] = tarLevel;

        // The battle side is told the new level for this defense type before listeners receive the
        // upgraded id.
        Model<BattleModel, BaseModelEvent>.Instance.UpdateBuildPro(defenseTechLo.Type, tarLevel);
        DispatchEvent(DefenseModelEventType.Upgrade, id);
    }

    /// <summary>
    /// 获取升级所需资源信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public RewardList GetUpgradeCostInfo(int id, int level)
    {
        // Passing the current level gives the same list that AddLevel checks and spends. A type
        // outside the cases returns null.
        DefenseTechConfigLO defenseTechLo = DefenseTechConfigLO.Get(id);
        DefenseLevelConfigLO defenseLevelLo = DefenseLevelConfigLO.Get(level);
        switch (defenseTechLo.Type)
        {
            case DefenseBuildType.Common:
                return RewardModel.Instance.GetRewardList(defenseLevelLo.BuildUpgradeCost, 1);
            case DefenseBuildType.Wall:
                return RewardModel.Instance.GetRewardList(defenseLevelLo.WallUpgradeCost, 1);
            case DefenseBuildType.ArrowTower:
                return RewardModel.Instance.GetRewardList(defenseLevelLo.ArrowTowerUpgradeCost, 1);
            case DefenseBuildType.GunTower:
                return RewardModel.Instance.GetRewardList(defenseLevelLo.GunTowerUpgradeCost, 1);
            case DefenseBuildType.CannonTower:
                return RewardModel.Instance.GetRewardList(defenseLevelLo.CannonTowerUpgradeCost, 1);
            default:
                return null;
        }
    }

    public int GetLevel(int id)
    {
        // Ids with no entry report level 0.
        if (m_ModelVo.LevelStore.ContainsKey(id))
        {
            return m_ModelVo.LevelStore[id];
        }
        return 0;
    }

    public int GetLevel(BuildType type)
    {
        int id = -1;
        // Needs InitModelCacheData to have run, because the map is null until then.
        if (m_BuildTypeRelation.ContainsKey(type))
        {
            id = m_BuildTypeRelation[type];
        }
        else
        {
            id = m_BuildTypeRelation[BuildType.Null];
        }
        // An id of 0 means no technology row exists for the mapped defense type.
        if (id > 0)
            return m_ModelVo.LevelStore[id];

        return 0;
    }

    public int GetMaxLevel()
    {
        return m_MaxLevel;
    }

    /// <summary>
    /// 是否解锁
    /// </summary>
    /// <param name="id"></param>
    public bool IsUnlock(int id)
    {
        DefenseTechConfigLO defenseTechLo = DefenseTechConfigLO.Get(id);
        return BuildModel.Instance.IsUnlockBuild(defenseTechLo.UnlockBuild);
    }

    public override void SaveCacheData()
    {
        // The whole level store is written under ModelName, and InitModelCacheData reads it back.
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    public override void ClearCacheData()
    {
        m_ModelVo = null;
        base.ClearCacheData();
    }
}
