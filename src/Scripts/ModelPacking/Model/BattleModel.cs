/*
 * Builds combat data for enemies, bosses, reward boxes and defense buildings, and holds the battle
 * scene root and camera. InitModelCacheData has to run first, because it creates the enemy and
 * boss factor objects that the enemy and boss stat methods read. Enemy and boss creation each take
 * a fresh id, fill a SkinVo that shares that id, compute per-level growth, then derive base stats
 * as factor base values plus growth times level. Building stats come from the defense tech config
 * for the building's mapped type, scaled by level, and are written into existing building ProVo
 * objects when a defense level changes.
 */
using UnityEngine;

/// <summary>
/// 战斗模块
/// </summary>
public class BattleModel : Model<BattleModel, BaseModelEvent>
{
    public override string ModelName => "BattleModel";
    /// <summary>
    /// 敌人属性计算定值
    /// </summary>
    private EnemyProFactor m_EnemyProFactor;
    /// <summary>
    /// Boss属性计算定值
    /// </summary>
    private BossProFactor m_BossProFactor;
    /// <summary>
    /// 根节点
    /// </summary>
    private Transform m_Root;
    /// <summary>
    /// 战斗相机
    /// </summary>
    private Camera m_Camera;

    public EnemyProFactor EnemyProFactor => m_EnemyProFactor;
    public BossProFactor BossProFactor => m_BossProFactor;

    public override void InitModelCacheData()
    {
        // Runs at model init; the factors must exist before any GetEnemyVo, GetBossVo or
        // GetEnemyRewardBox call.
        InitDefaultActorProSetting();
    }

    public void InitBattleStageInfo(Transform transform)
    {
        // The given transform needs a child named BattleTransform that holds a BattleCamera with a
        // Camera component; Transform.Find returns null otherwise and the next line throws.
        m_Root = transform.Find("BattleTransform");
        m_Camera = m_Root.Find("BattleCamera").GetComponent<Camera>();
        // The camera is left inactive after setup.
        m_Camera.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化数值计算定值
    /// </summary>
    private void InitDefaultActorProSetting()
    {
        // The null checks make repeated init calls keep the existing factors instead of recreating
        // them.
        if (m_EnemyProFactor == null)
        {
            m_EnemyProFactor = new EnemyProFactor();
            m_EnemyProFactor.Init();
        }
        if (m_BossProFactor == null)
        {
            m_BossProFactor = new BossProFactor();
            m_BossProFactor.Init();
        }
    }

    /// <summary>
    /// 获取指定关卡的属性差值
    /// </summary>
    /// <param name="minKey"></param>
    /// <param name="maxKey"></param>
    /// <returns></returns>
    private Vector2Int GetProRange(string minKey, string maxKey)
    {
        // Both keys are game setting rows whose Content text must parse as an integer, since
        // int.Parse throws otherwise; contents 3 and 8 give the range (3, 8).
        Common.GameSettingLO minLO = Common.GameSettingLO.Get(minKey);
        Common.GameSettingLO maxLO = Common.GameSettingLO.Get(maxKey);
        return new Vector2Int(int.Parse(minLO.Content), int.Parse(maxLO.Content));
    }
    /// <summary>
    /// 获取指定关卡的属性差值
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    private Vector2Int GetProRange(string key)
    {
        // Single-key variant: one integer setting becomes a range whose min and max are equal, so
        // 5 gives (5, 5).
        int value = int.Parse(Common.GameSettingLO.Get(key).Content);
        return new Vector2Int(value, value);
    }

    /// <summary>
    /// 生成挑战宝箱数据
    /// </summary>
    /// <param name="skin"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public EnemyVo GetEnemyRewardBox(string skin, string name)
    {
        EnemyVo vo = new EnemyVo();
        // The id comes from SystemModel keyed by RiskerModel's name, and the skin below reuses
        // that same id.
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(Model<RiskerModel, RiskerModelEvent>.Instance.ModelName);
        vo.IsBoss = false;
        vo.SkinVo = new SkinVo();
        vo.SkinVo.PrefabName = skin;
        vo.SkinVo.Id = vo.Id;
        vo.SkinVo.Name = name;
        vo.Level = 1;
        // Growth still comes from the regular enemy factor, but the base stats are the fixed weak
        // set: 1 HP and zero attack, defense, range and speed.
        vo.GrowProVo = GetEnemyGrowBattleProVo();
        vo.ProVo = GetWeakEnemyBaseBattleProVo();
        return vo;
    }

    /// <summary>
    /// 生成敌人模型数据
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public EnemyVo GetEnemyVo(int level, string skin, string name)
    {
        EnemyVo vo = new EnemyVo();
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(Model<RiskerModel, RiskerModelEvent>.Instance.ModelName);
        vo.SkinVo = new SkinVo();
        vo.SkinVo.PrefabName = skin;
        vo.SkinVo.Id = vo.Id;
        vo.SkinVo.Name = name;
        vo.IsBoss = false;
        vo.Level = level;
        vo.GrowProVo = GetEnemyGrowBattleProVo();
        // Growth is computed first because the base stats are built from it.
        vo.ProVo = GetEnemyBaseBattleProVo(vo.GrowProVo, level);
        return vo;
    }

    /// <summary>
    /// 生成Boss模型数据
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public EnemyVo GetBossVo(int level, string skin, string name)
    {
        EnemyVo vo = new EnemyVo();
        vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(Model<RiskerModel, RiskerModelEvent>.Instance.ModelName);
        vo.SkinVo = new SkinVo();
        vo.SkinVo.PrefabName = skin;
        vo.SkinVo.Id = vo.Id;
        vo.SkinVo.Name = name;
        // The boss gets the fixed name "Boss", while its skin keeps the name passed in.
        vo.Name = "Boss";
        vo.IsBoss = true;
        vo.Level = level;
        vo.GrowProVo = GetBossGrowBattleProVo();
        vo.ProVo = GetBossBaseBattleProVo(vo.GrowProVo, level);
        return vo;
    }

    /// <summary>
    /// 获取敌人基础属性
    /// </summary>
    /// <returns></returns>
    public ActorProVo GetEnemyBaseBattleProVo(ActorProVo growVo, int level)
    {
        // For a level of 1 or more this clamp yields level - 1, so level 1 gets the bare base
        // values. With base Hp 100, Hp growth 20 and level 5, HpMax is 100 + 20 * 4 = 180, and Hp
        // starts equal to it.
        level = Mathf.Clamp(level, 0, level - 1);
        ActorProVo vo = new ActorProVo();
        vo.HpMax = Mathf.FloorToInt(m_EnemyProFactor.GetBaseHp() + growVo.Hp * level);
        vo.Hp = vo.HpMax;
        vo.Atk = Mathf.FloorToInt(m_EnemyProFactor.GetBaseAtk() + growVo.Atk * level);
        vo.Def = Mathf.FloorToInt(m_EnemyProFactor.GetBaseDef() + growVo.Def * level);
        // Speed and range values are copied straight from the factor and do not grow with level.
        vo.AtkSpeed = m_EnemyProFactor.AttackSpeed;
        vo.ViewRange = m_EnemyProFactor.ViewRange;
        vo.AtkRange = m_EnemyProFactor.AttackRange;
        vo.MoveSpeed = m_EnemyProFactor.MoveSpeed;
        return vo;
    }
    /// <summary>
    /// 获取敌人属性增长值
    /// </summary>
    /// <returns></returns>
    public ActorProVo GetEnemyGrowBattleProVo()
    {
        ActorProVo vo = new ActorProVo();
        // Growth is floored to a whole number here, so any fractional growth from the factor is
        // dropped before it is multiplied by level.
        vo.Hp = Mathf.FloorToInt(m_EnemyProFactor.GetHpGrow());
        vo.Atk = Mathf.FloorToInt(m_EnemyProFactor.GetAtkGrow());
        vo.Def = Mathf.FloorToInt(m_EnemyProFactor.GetDefGrow());
        return vo;
    }
    /// <summary>
    /// 获取若敌战斗属性
    /// </summary>
    /// <returns></returns>
    private ActorProVo GetWeakEnemyBaseBattleProVo()
    {
        ActorProVo vo = new ActorProVo();
        vo.HpMax = 1;
        vo.Hp = 1;
        vo.Atk = 0;
        vo.Def = 0;
        vo.AtkSpeed = 0;
        vo.ViewRange = 0;
        vo.AtkRange = 0;
        vo.MoveSpeed = 0;
        return vo;
    }
    /// <summary>
    /// 获取Boss基础属性
    /// </summary>
    /// <returns></returns>
    private ActorProVo GetBossBaseBattleProVo(ActorProVo growVo, int level)
    {
        // Uses the same level - 1 clamp and formula as the enemy version, but reads BossProFactor.
        level = Mathf.Clamp(level, 0, level - 1);
        ActorProVo vo = new ActorProVo();
        vo.HpMax = Mathf.FloorToInt(m_BossProFactor.GetBaseHp() + growVo.Hp * level);
        vo.Hp = vo.HpMax;
        vo.Atk = Mathf.FloorToInt(m_BossProFactor.GetBaseAtk() + growVo.Atk * level);
        vo.Def = Mathf.FloorToInt(m_BossProFactor.GetBaseDef() + growVo.Def * level);
        vo.AtkSpeed = m_BossProFactor.AtkSpeed;
        vo.ViewRange = m_BossProFactor.ViewRange;
        vo.AtkRange = m_BossProFactor.AtkRange;
        vo.MoveSpeed = m_BossProFactor.MoveSpeed;
        return vo;
    }

    /// <summary>
    /// 获取Boss属性增长值
    /// </summary>
    /// <returns></returns>
    private ActorProVo GetBossGrowBattleProVo()
    {
        ActorProVo vo = new ActorProVo();
        vo.Hp = Mathf.FloorToInt(m_BossProFactor.GetHpGrow());
        vo.Atk = Mathf.FloorToInt(m_BossProFactor.GetAtkGrow());
        vo.Def = Mathf.FloorToInt(m_BossProFactor.GetDefGrow());
        return vo;
    }

    /// <summary>
    /// 获取防御建筑属性(配置为1级数值，按等级倍增；维护费取建筑配置)
    /// </summary>
    /// <returns></returns>
    public float GetBuildPro(DefenseBuildType type, DefenseBuildProType proType, int level)
    {
        // Returns on the first config entry whose Type matches, so later entries of the same type
        // are never read. With Hp 50 at level 3, the result is 150.
        foreach (var item in Defense.DefenseTechConfigLO.Dictionary)
        {
            Defense.DefenseTechConfigLO lo = item.Value;
            if (lo.Type != type)
            {
                continue;
            }
            switch (proType)
            {
                case DefenseBuildProType.Hp:
                    return lo.Hp * level;
                case DefenseBuildProType.Atk:
                    return lo.Atk * level;
                case DefenseBuildProType.Def:
                    return lo.Def * level;
                case DefenseBuildProType.Maintain:
                    // Maintenance does not scale with level; it is read from the build config row
                    // named by UnlockBuild.
                    return Map.BuildConfigLO.Get(lo.UnlockBuild).MaintainCost;
                case DefenseBuildProType.Repair:
                    return lo.Repair * level;
            }
        }
        // Returns 0 when no config entry has this type.
        return 0;
    }

    /// <summary>
    /// 防御等级提升后，刷新该类建筑的属性
    /// </summary>
    public void UpdateBuildPro(DefenseBuildType type, int level)
    {
        foreach (var pair in Model<BuildModel, BuildModelEventType>.Instance.BuildStore)
        {
            BuildProxy build = pair.Value;
            // Only repairable buildings of this defense type that already have a ProVo are
            // updated.
            if (GetDefenseBuildType(build.Lo.Type) != type || !build.Lo.IsRepair || build.ProVo == null)
            {
                continue;
            }
            // Changes the ProVo object in place, so anything that holds that reference sees the
            // new values.
            SetBuildPro(build.ProVo, type, level);
        }
    }

    /// <summary>
    /// 新建筑的属性(当前防御等级，满血)
    /// </summary>
    public ActorProVo GetBuildProVo(BuildType buildType)
    {
        ActorProVo vo = new ActorProVo();
        // The level comes from DefenseModel for this building type.
        SetBuildPro(vo, GetDefenseBuildType(buildType), Model<DefenseModel, DefenseModelEventType>.Instance.GetLevel(buildType));
        return vo;
    }

    private DefenseBuildType GetDefenseBuildType(BuildType buildType)
    {
        DefenseBuildType type;
        // Maps by enum name; a BuildType whose name has no DefenseBuildType member falls back to
        // Common.
        if (!System.Enum.TryParse(buildType.ToString(), out type))
        {
            type = DefenseBuildType.Common;
        }
        return type;
    }

    private void SetBuildPro(ActorProVo vo, DefenseBuildType type, int level)
    {
        int hpMax = Mathf.FloorToInt(GetBuildPro(type, DefenseBuildProType.Hp, level));
        // Hp is shifted by the change in HpMax, so damage already taken is kept: HpMax 100 with Hp
        // 70, raised to 150, gives Hp 120.
        vo.Hp += hpMax - vo.HpMax;
        vo.HpMax = hpMax;
        vo.Atk = Mathf.FloorToInt(GetBuildPro(type, DefenseBuildProType.Atk, level));
        vo.Def = Mathf.FloorToInt(GetBuildPro(type, DefenseBuildProType.Def, level));
    }

    /// <summary>
    /// Nothing from this model is written to the user cache.
    /// </summary>
    public override void SaveCacheData()
    {
        
    }
    public override void ClearCacheData()
    {
        base.ClearCacheData();
    }
    /// <summary>
    /// Both stay null until InitBattleStageInfo has run.
    /// </summary>
    public Transform RootTransform => m_Root;
    public Camera Camera => m_Camera;
}
