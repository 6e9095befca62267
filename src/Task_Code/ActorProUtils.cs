/*
 * Static helpers for resident and enemy actors. They clamp numbers, test a stat against a
 * configured comparison, map enum values to display labels and animation actions, and recompute
 * derived stats. RefreshResidentPro rebuilds the whole derived stat block from the actor's base
 * stats, level, equipment and the shared ProFactor table of RiskerModel. The RefreshResident speed
 * and happiness methods each recompute one field with the same formulas. Actor lookups by id go
 * through MapManager, and reward popup arguments come from PoolManager. The class holds no mutable
 * state, so results depend only on the arguments and the singletons read at call time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorProUtils
{
    public const string HealthBuffTag = "Health";
    public const string EnergyBuffTag = "Energy";

    public const string SatiationBuffTag = "Satiation";
    public const string RecreationBuffTag = "Recreation";

    /// <summary>
    /// Clamps value into [min, max] by raising it to min and then lowering it to max. When min
    /// exceeds max the result is max: FixValue(5, 10, 8) gives 10, then 8.
    /// </summary>
    public static int FixValue(int value, int min, int max)
    {
        value = Mathf.Max(value, min);
        value = Mathf.Min(value, max);
        return value;
    }

    /// <summary>
    /// Float overload with the same clamping order, so an inverted range also yields max.
    /// </summary>
    public static float FixValue(float value, float min, float max)
    {
        value = Mathf.Max(value, min);
        value = Mathf.Min(value, max);
        return value;
    }

    /// <summary>
    /// Tests one stat of the actor against the parsed condition, with fixValue added to the
    /// configured threshold. A Null type or a null Expression means there is no condition, so the
    /// test passes. Any operator other than the six handled below leaves result false.
    /// </summary>
    public static bool CheckProCondition(IActor actor, ActorProType type, Actor.IdeaParserConfigLO parserLo, int fixValue)
    {
        if(type == ActorProType.Null)
        return true;

        if (parserLo.Expression == null) return true;
        var value = Singleton<ActorProParserManager>.Instance.GetPro(actor, type);

        // Example: Value 50 and fixValue 10 with ">=" pass only when the stat is at least 60.
        var checkValue = parserLo.Value + fixValue;
        bool result = false;
        switch (parserLo.Expression)
        {
            case "==":
                // The equality operators compare the text forms of both numbers, so they match
                // only when both print identically. The ordering operators below parse the stat
                // back to float instead.
                result = "" + value == "" + checkValue;
                break;
            case "!=":
                result = "" + value != "" + checkValue;
                break;
            case "<":
                result = float.Parse("" + value) < checkValue;
                break;
            case "<=":
                result = float.Parse("" + value) <= checkValue;
                break;
            case ">":
                result = float.Parse("" + value) > checkValue;
                break;
            case ">=":
                result = float.Parse("" + value) >= checkValue;
                break;
        }

        return result;
    }

    /// <summary>
    /// Picks one entry at random. Null or empty input gives null, and a single entry is returned
    /// without drawing a random number.
    /// </summary>
    public static string GetRandomFeeling(List<string> list)
    {
        if (list == null || list.Count == 0) return null;
        if (list.Count == 1) return list[0];

        var index = RandomUtils.GetRandom(0, list.Count - 1);
        return list[index];
    }

    /// <summary>
    /// Maps a stat type to its display label. HpMax and Hp share one label, and any unlisted type
    /// gives an empty string.
    /// </summary>
    public static string GetTypeName(ActorProType type)
    {
        switch (type)
        {
            case ActorProType.Energy:
                return "体力";
            case ActorProType.Health:
                return "健康";
            case ActorProType.Satiation:
                return "饱食";
            case ActorProType.Recreation:
                return "娱乐";
            case ActorProType.Happiness:
                return "心情";
            case ActorProType.HpMax:
            case ActorProType.Hp:
                return "生命";
            case ActorProType.Atk:
                return "攻击";
            case ActorProType.Def:
                return "防御";
            case ActorProType.MoveSpeed:
                return "移速";
            case ActorProType.AtkSpeed:
                return "攻速";
            case ActorProType.AtkRange:
                return "射程";
            default:
                return "";
        }
    }

    /// <summary>
    /// Returns the display label for an idea state; unlisted states give an empty string.
    /// </summary>
    public static string GetStateDesc(IdeaStateType type)
    {
        switch (type)
        {
            case IdeaStateType.Idle: return "空闲";
            case IdeaStateType.FallDown: return "倒地不起";
            case IdeaStateType.BattleActor: return "战斗中";
            default: return "";
        }
    }

    /// <summary>
    /// Recomputes the resident's derived stats in place on ProVo. Each combat and speed stat has
    /// one shape: a base, plus a factor per base ability point above 1, plus a per-level growth
    /// term that itself scales with base ability, plus a factor per ability point gained beyond the
    /// base. Hp, Atk and Def also add equipment bonuses.
    /// </summary>
    public static void RefreshResidentPro(IActor actor)
    {
        var baseProVo = actor.BaseProVo;
        var proVo = actor.ProVo;
        // Total abilities are set first because every formula below reads proVo's ability minus
        // the base ability as bonus points.
        proVo.BattleAbility = baseProVo.BaseBattleAbility + baseProVo.BattleAbility;
        proVo.WorkAbility = baseProVo.BaseWorkAbility + baseProVo.WorkAbility;
        proVo.ExploreAbility = baseProVo.BaseExploreAbility + baseProVo.ExploreAbility;
        proVo.ResearchAbility = baseProVo.BaseResearchAbility + baseProVo.ResearchAbility;
        var level = actor.Level;

        // The Hp fraction is taken before HpMax is replaced, so current Hp scales with the new
        // maximum: Hp 50 of 100 gives 0.5, and a new HpMax of 120 yields Hp 60. A zero Hp or HpMax
        // is read as 1, so Hp 0 of 100 gives 0.01.
        var hpRate = (float)(proVo.Hp == 0 ? 1 : proVo.Hp) / ((proVo.HpMax == 0) ? 1 : proVo.HpMax);

        var factorVo = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;

        // Example: at level 1 with base and total battle ability both 1, only BaseHp plus the
        // equipment Hp bonus remains, floored.
        proVo.HpMax = Mathf.FloorToInt(
            factorVo.BaseHp
            + factorVo.BaseHpFatcor * (baseProVo.BaseBattleAbility - 1)
            + (factorVo.BaseHpGrowFatcor + factorVo.HpGrowFatcor * (baseProVo.BaseBattleAbility - 1)) * (level - 1)
            + factorVo.HpFixFatcor * (proVo.BattleAbility - baseProVo.BaseBattleAbility)
            + actor.GetUsingEquipFixPro(ActorProType.Hp)
        );
        // Rounded rather than floored, so the kept fraction lands on the nearest whole point.
        proVo.Hp = Mathf.RoundToInt(proVo.HpMax * hpRate);
        proVo.Atk = Mathf.FloorToInt(
            factorVo.BaseAtk
            + factorVo.BaseAtkFatcor * (baseProVo.BaseBattleAbility - 1)
            + (factorVo.BaseAtkGrowFatcor + factorVo.AtkGrowFatcor * (baseProVo.BaseBattleAbility - 1)) * (level - 1)
            + factorVo.AtkFixFatcor * (proVo.BattleAbility - baseProVo.BaseBattleAbility)
            + actor.GetUsingEquipFixPro(ActorProType.Atk)
        );
        proVo.Def = Mathf.FloorToInt(
            factorVo.BaseDef
            + factorVo.BaseDefFatcor * (baseProVo.BaseBattleAbility - 1)
            + (factorVo.BaseDefGrowFatcor + factorVo.DefGrowFatcor * (baseProVo.BaseBattleAbility - 1)) * (level - 1)
            + factorVo.DefFixFatcor * (proVo.BattleAbility - baseProVo.BaseBattleAbility)
            + actor.GetUsingEquipFixPro(ActorProType.Def)
        );
        // Move speed adds the flat MoveSpeed factor on top of the explore-speed formula.
        // RefreshResidentMoveSpeed repeats this exact expression, so the two must change together.
        proVo.MoveSpeed = factorVo.MoveSpeed
            + factorVo.ExploreSpeedBase
            + factorVo.ExploreSpeedFatcor * (baseProVo.BaseExploreAbility - 1)
            + (factorVo.ExploreSpeedBaseGrowFatcor + factorVo.ExploreSpeedGrowFatcor * (baseProVo.BaseExploreAbility - 1)) * (level - 1)
            + factorVo.ExploreSpeedFixFatcor * (proVo.ExploreAbility - baseProVo.BaseExploreAbility);
        // Work and research speed use the same expressions as RefreshResidentWorkSpeed and
        // RefreshResidentResearchSpeed.
        proVo.WorkSpeed = factorVo.WorkSpeedBase
               + factorVo.WorkSpeedFatcor * (baseProVo.BaseWorkAbility - 1)
               + (factorVo.WorkSpeedBaseGrowFatcor + factorVo.WorkSpeedGrowFatcor * (baseProVo.BaseWorkAbility - 1)) * (level - 1)
               + factorVo.WorkSpeedFixFatcor * (proVo.WorkAbility - baseProVo.BaseWorkAbility);


        proVo.ResearchSpeed = factorVo.ResearchSpeedBase
            + factorVo.ResearchSpeedFatcor * (baseProVo.BaseResearchAbility - 1)
            + (factorVo.ResearchSpeedBaseGrowFatcor + factorVo.ResearchSpeedGrowFatcor * (baseProVo.BaseResearchAbility - 1)) * (level - 1)
            + factorVo.ResearchSpeedFixFatcor * (proVo.ResearchAbility - baseProVo.BaseResearchAbility);


        // Happiness is the base value, plus the floored nature-rate share of it, plus the buff
        // bonus. For example, base 40 with rate 0.25 and buff 5 gives 40 + 10 + 5 = 55.
        actor.Happiness = baseProVo.Happiness + Mathf.FloorToInt(baseProVo.Happiness * actor.GetNatureFixProRate(ActorProType.Happiness)) + actor.GetBuffFixPro(ActorProType.Happiness);

        // An equipped range, when nonzero, replaces the default AtkRange from the factor table
        // rather than adding to it.
        var atkRange = actor.GetUsingEquipFixPro(ActorProType.AtkRange);
        proVo.AtkRange = atkRange == 0 ? factorVo.AtkRange : atkRange;
    }

    /// <summary>
    /// Recomputes only MoveSpeed. It reads ProVo.ExploreAbility as stored, which RefreshResidentPro
    /// derives from the base stats.
    /// </summary>
    public static void RefreshResidentMoveSpeed(IActor actor)
    {
        var baseProVo = actor.BaseProVo;
        var proVo = actor.ProVo;
        var factorVo = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;
        var level = actor.Level;

        proVo.MoveSpeed = factorVo.MoveSpeed
            + factorVo.ExploreSpeedBase
            + factorVo.ExploreSpeedFatcor * (baseProVo.BaseExploreAbility - 1)
            + (factorVo.ExploreSpeedBaseGrowFatcor + factorVo.ExploreSpeedGrowFatcor * (baseProVo.BaseExploreAbility - 1)) * (level - 1)
            + factorVo.ExploreSpeedFixFatcor * (proVo.ExploreAbility - baseProVo.BaseExploreAbility);
    }

    /// <summary>
    /// Recomputes only WorkSpeed, reading ProVo.WorkAbility as stored.
    /// </summary>
    public static void RefreshResidentWorkSpeed(IActor actor)
    {
        var baseProVo = actor.BaseProVo;
        var proVo = actor.ProVo;
        var factorVo = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;
        var level = actor.Level;

        proVo.WorkSpeed = factorVo.WorkSpeedBase
               + factorVo.WorkSpeedFatcor * (baseProVo.BaseWorkAbility - 1)
               + (factorVo.WorkSpeedBaseGrowFatcor + factorVo.WorkSpeedGrowFatcor * (baseProVo.BaseWorkAbility - 1)) * (level - 1)
               + factorVo.WorkSpeedFixFatcor * (proVo.WorkAbility - baseProVo.BaseWorkAbility);
    }

    /// <summary>
    /// Recomputes only ResearchSpeed, reading ProVo.ResearchAbility as stored.
    /// </summary>
    public static void RefreshResidentResearchSpeed(IActor actor)
    {
        var baseProVo = actor.BaseProVo;
        var proVo = actor.ProVo;
        var factorVo = Model<RiskerModel, RiskerModelEvent>.Instance.ProFactor;
        var level = actor.Level;

        proVo.ResearchSpeed = factorVo.ResearchSpeedBase
            + factorVo.ResearchSpeedFatcor * (baseProVo.BaseResearchAbility - 1)
            + (factorVo.ResearchSpeedBaseGrowFatcor + factorVo.ResearchSpeedGrowFatcor * (baseProVo.BaseResearchAbility - 1)) * (level - 1)
            + factorVo.ResearchSpeedFixFatcor * (proVo.ResearchAbility - baseProVo.BaseResearchAbility);
    }

    /// <summary>
    /// Stores the happiness sum on ProVo.Happiness, whereas RefreshResidentPro assigns the same sum
    /// to actor.Happiness.
    /// </summary>
    public static void RefreshResidentHappiness(IActor actor)
    {
        var baseProVo = actor.BaseProVo;
        actor.ProVo.Happiness = baseProVo.Happiness + Mathf.FloorToInt(baseProVo.Happiness * actor.GetNatureFixProRate(ActorProType.Happiness)) + actor.GetBuffFixPro(ActorProType.Happiness);
    }

    /// <summary>
    /// 更新BOSS等等级战斗属性
    /// </summary>
    public static void RefreshEnemyFinalBattlePro(ActorVo vo,int addLevel)
    {
        // Adds addLevel steps of the per-level growth stats to the current HpMax, Atk and Def. Hp
        // keeps its fraction of the maximum and is truncated. Example: Hp 50 of 100, growth HpMax
        // 10 and addLevel 2 give HpMax 120 and Hp 60.
        var baseProVo = vo.GrowProVo;
        var proVo = vo.ProVo;
        // Max with 0 keeps a negative Hp from producing a negative fraction, and a zero HpMax is
        // divided as 1.
        var hpRate = Mathf.Max(0, (float)proVo.Hp / (proVo.HpMax == 0 ? 1 : proVo.HpMax));
        proVo.HpMax = (proVo.HpMax + (baseProVo.HpMax * addLevel));
        proVo.Hp = (int)(proVo.HpMax * hpRate);
        proVo.Atk = (proVo.Atk + (baseProVo.Atk * addLevel));
        proVo.Def = (proVo.Def + (baseProVo.Def * addLevel));
        proVo.AtkSpeed = (proVo.AtkSpeed );
        proVo.AtkRange = (proVo.AtkRange );
        proVo.ViewRange = (proVo.ViewRange );
    }

    /// <summary>
    /// Returns the stored nature value for type plus add, or just add when the store is null or
    /// lacks the key.
    /// </summary>
    private static float GetNatureFixValue(Dictionary<ActorProType, float> natureFixProStore, ActorProType type, int add)
    {
        if (natureFixProStore == null) return add;
        if (natureFixProStore.ContainsKey(type))
        {
            return natureFixProStore[type] + add;
        }
        return add;
    }

    /// <summary>
    /// Chooses the animation action. In the Fight state the action is remapped to its melee or gun
    /// variant; otherwise only ToAttack changes, via GetCommonAction.
    /// </summary>
    public static ActionType GetRiskerAction(ActionStateType state, ActionType action, bool isMelee)
    {
        if (state == ActionStateType.Fight)
        {
            if (isMelee)
            {
                return GetMeleeAction(action);
            }
            else
            {
                return GetGunAction(action);
            }
        }
        else
        {
            return GetCommonAction(action, isMelee);
        }
    }

    /// <summary>
    /// Gun variants: Hit maps to GunAttack, and unlisted actions pass through unchanged.
    /// </summary>
    private static ActionType GetGunAction(ActionType action)
    {
        switch (action)
        {
            case ActionType.Idle: return ActionType.GunIdle;
            case ActionType.ToIdle: return ActionType.ResetGunAttack;
            case ActionType.ToAttack: return ActionType.ToGunAttack;
            case ActionType.Attack: return ActionType.GunAttack;
            case ActionType.Walk: return ActionType.GunWalk;
            case ActionType.Hit: return ActionType.GunAttack;
            default: return action;
        }
    }

    /// <summary>
    /// Melee variants, including a separate hit action; unlisted actions pass through unchanged.
    /// </summary>
    private static ActionType GetMeleeAction(ActionType action)
    {
        switch (action)
        {
            case ActionType.Idle: return ActionType.CloseWeaponIdle;
            case ActionType.ToIdle: return ActionType.ResetCloseWeaponAttack;
            case ActionType.ToAttack: return ActionType.ToCloseWeaponAttack;
            case ActionType.Attack: return ActionType.CloseWeaponAttack;
            case ActionType.Walk: return ActionType.CloseWeaponWalk;
            case ActionType.Hit: return ActionType.CloseWeaponHit;
            default: return action;
        }
    }

    /// <summary>
    /// Every action except ToAttack is returned as is. ToAttack becomes the weapon-specific
    /// to-attack transition.
    /// </summary>
    public static ActionType GetCommonAction(ActionType action, bool isMelee)
    {
        if (action == ActionType.ToAttack)
        {
            if (isMelee)
            {
                return ActionType.ToCloseWeaponAttack;
            }
            else
            {
                return ActionType.ToGunAttack;
            }
        }
        else
        {
            return action;
        }
    }

    /// <summary>
    /// The home check runs first, so a resident with Home zero or below reports that even when
    /// works are assigned.
    /// </summary>
    public static string GetRiskerStateDesc(ResidentActor risker)
    {
        if (risker.Home <= 0) return "无家可归";
        if (risker.AssignWorks.Count > 0) return "已指派";
        return "空闲";
    }

    /// <summary>
    /// Maps Idle and Walk to up or down variants by facing: the two up diagonals give Up variants
    /// and the two down diagonals give Down variants. Other directions or actions break out of the
    /// switch and are returned unchanged.
    /// </summary>
    public static ActionType GetVehicleAction(ActionType action, DirectionType dir)
    {
        switch (dir)
        {
            case DirectionType.RightUp:
            case DirectionType.LeftUp:
                switch (action)
                {
                    case ActionType.Idle: return ActionType.UpIdle;
                    case ActionType.Walk: return ActionType.UpWalk;
                }
                break;
            case DirectionType.RightDown:
            case DirectionType.LeftDown:
                switch (action)
                {
                    case ActionType.Idle: return ActionType.DownIdle;
                    case ActionType.Walk: return ActionType.DownWalk;
                }
                break;
        }

        return action;
    }

    /// <summary>
    /// Joins the names of the actors with split; two ids whose actors are named A and B give "A,B".
    /// A null or empty list returns null rather than an empty string.
    /// </summary>
    public static string GetActorsName(List<long> actors, string split = ",")
    {
        if (actors != null && actors.Count > 0)
        {
            string actorNames = "";
            for (int i = 0, count = actors.Count; i < count; i++)
            {
                if (i > 0) actorNames += split;
                // Name is read without a null check, so every id must resolve to an actor on the
                // map.
                var riskerActor = Singleton<MapManager>.Instance.GetActor(actors[i]);
                actorNames += (riskerActor.Name);
            }
            return actorNames;
        }

        return null;
    }

    /// <summary>
    /// Maps a reward type to its popup type; any unlisted type becomes RewardPopType.Null.
    /// </summary>
    public static RewardPopType GetPopRewardType(RewardType type)
    {
        switch (type)
        {
            case RewardType.ActorGold:
                return RewardPopType.ActorGold;
            case RewardType.Gold:
                return RewardPopType.Gold;
            case RewardType.ActorLevel:
                return RewardPopType.Level;
            case RewardType.Research:
                return RewardPopType.Research;
            case RewardType.ActorItem:
                return RewardPopType.Cargo;
            default:
                return RewardPopType.Null;
        }
    }

    /// <summary>
    /// Takes a pooled RewardPopArgs from PoolManager and sets its fields, converting the reward
    /// type to a popup type.
    /// </summary>
    public static RewardPopArgs GetRewardPopArgs(string id, RewardType type, int value, bool isCrit)
    {
        RewardPopArgs arg = Singleton<PoolManager>.Instance.Impl<RewardPopArgs>();
        arg.Value = value;
        arg.Id = id;
        arg.Type = ActorProUtils.GetPopRewardType(type);
        arg.Value = value;
        arg.IsCrit = isCrit;
        return arg;
    }

    /// <summary>
    /// 获取视野范围内某类单位中最近的有效敌人（可寻路抵达）
    /// </summary>
    public static IActor GetValidViewRangeEnemy(IActor actor, UnitType type)
    {
        // Only the single nearest enemy is tried. If no path reaches it, null is returned even
        // when a farther enemy could be reached.
        IActor enemy = actor.ViewRangeHandler.GetNearlyEnemy(type) as IActor;
        if (enemy != null && Singleton<MapManager>.Instance.FindPath(actor.Position, enemy.Position, true, true) != null)
        {
            return enemy;
        }
        return null;
    }

    /// <summary>
    /// 获取体力健康buff说明
    /// </summary>
    public static string GetProTips(long id, string tag)
    {
        // Returns null when the id has no actor or the actor has no buff under tag; otherwise
        // returns the buff's description with the true flag.
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            var buff = actor.GetBuffParser(tag);
            if (buff != null)
                return buff.GetDesc(true);
        }
        return null;
    }

    /// <summary>
    /// 获取心情buff说明
    /// </summary>
    public static string GetHappinessTips(long id)
    {
        // Joins all happiness buff descriptions with newlines; returns null when the actor is
        // missing or has none.
        var actor = Singleton<MapManager>.Instance.GetActor(id);
        if (actor != null)
        {
            var buff = actor.GetBuffDesc(ActorProType.Happiness, true);
            if (buff != null && buff.Count > 0)
            {
                return string.Join("\n", buff);
            }
        }
        return null;
    }
}
