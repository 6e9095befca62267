/*
 * Declares the contract an actor exposes: identity and display object, the item package and
 * equipped gear, natures, buffs, action and AI state, range detection, position and movement,
 * battle relations and numeric stats. Through its base interfaces an actor is also a unit, a
 * pooled instance and an event source keyed by ActorProType.
 */
using System;
using System.Collections.Generic;
using Actor;
using UnityEngine;

/// <summary>
/// 角色
/// </summary>
public interface IActor : IUnit, IEventListener<ActorProType>, IPoolInstance
{
    long Id { get; }
    GameObject DisplyObject { get; }
    ActorVo Vo { get; }
    string Name { get; }
    ActorType ActorType { get; }
    ForceType ForceType { get; }
    StateType StateType { get; }
    /// <summary>
    /// Accepts an ActorVo; the Vo property exposes a value of the same type.
    /// </summary>
    void Init(ActorVo vo);

    ItemVoData GetItemFromPackage(int id);
    int PackageItemAmount { get; }
    /// <summary>
    /// Checks an item id against a required amount, unlike GetItemFromPackage, which returns the
    /// entry itself.
    /// </summary>
    bool HasItem(int id, int amount);
    void AddItemToPackage(ItemVoData voData);
    void RemoveItemFromPackage(int id, int amount);
    Dictionary<int, ItemVoData> GetPackages();
    void ClearPackage();
    ItemVoData GetUsingEquip(ItemType type);
    /// <summary>
    /// Property bonuses are queried per ActorProType from three separate sources: equipment,
    /// natures and buffs. Natures and buffs also expose a float rate.
    /// </summary>
    int GetUsingEquipFixPro(ActorProType type);
    void EquipItem(ItemVoData item);

    List<int> Natures { get; }
    float GetNatureFixProRate(ActorProType type);
    float GetNatureFixRewardRate(RewardType type);

    bool HasBuffTag(string tag);
    bool HasBuffBaseId(int baseId);
    int GetBuffOverly(int baseId);
    /// <summary>
    /// isRefreshPro is optional and defaults to true.
    /// </summary>
    void AddBuff(BuffVo vo, bool isRefreshPro = true);
    /// <summary>
    /// Buffs can be removed one at a time by parser or by long id, or in bulk by tag, by base id,
    /// or all at once.
    /// </summary>
    void RemoveBuff(BuffParser parser);
    void RemoveBuff(long id);
    void RemoveAllBuffFromTag(string tag);
    void RemoveAllBuffFromBaseId(int baseId);
    void RemoveAllBuffs();
    int GetBuffFixPro(ActorProType type);
    float GetBuffFixRatePro(ActorProType type);
    BuffParser GetBuffParser(string tag);
    /// <summary>
    /// Both parameters are optional, defaulting to ActorProType.Null and to fillColor true.
    /// </summary>
    List<string> GetBuffDesc(ActorProType type = ActorProType.Null, bool fillColor = true);

    void UpdateRange();
    void PlayAction(ActionType action);
    /// <summary>
    /// This overload also takes a callback that receives object[], plus params arguments.
    /// </summary>
    void PlayAction(ActionType action, Action<object[]> triggerHandler, params object[] args);
    void PlayDeadThenRecover();
    void ChangeActionState(ActionStateType type, Action callback);
    void StopChangeActionState();
    RangeHandler GetRangeHandler(RangeType type);
    void FreeActor();
    void UpdateSkin();
    void LockActor();
    bool RangeEnabled { get; set; }
    void UpdateAi();
    ActionType ActionType { get; }
    IdeaStateType IdeaStateType { get; set; }
    ActionStateType ActionState { get; set; }
    int Layer { get; set; }
    IdeaHandler IdeaHandler { get; }
    List<IdeaParserConfigLO> GetIdeas();
    bool Visible { get; set; }
    void ChatPop(string desc);
    void PopReward(RewardType type, int value, bool isCrit = false);
    int PopRewardLogs();
    string GetRewardPopId();

    DirectionType Direction { get; set; }
    float Scale { get; set; }
    /// <summary>
    /// new hides an inherited member named Position from a base interface.
    /// </summary>
    new Vector3 Position { get; set; }
    Vector3 LocalPosition { get; set; }
    /// <summary>
    /// IsoPosition is read-only and integral, separate from the float Position and LocalPosition.
    /// </summary>
    Vector2Int IsoPosition { get; }
    ActorHpParser HpParser { get; }
    ActorColliderHandler ColliderHandler { get; }
    RangeHandler ViewRangeHandler { get; }
    RangeHandler AttackRangeHandler { get; }
    void DoAttack(IActor target);
    void FixHp(int value);
    void AddBattleRelation(long id);
    void RemoveBattleRelation(long id);
    List<long> GetBattleRelations(ForceType type);
    void ClearBattleRelations();

    int Level { get; set; }
    int Exp { get; set; }
    int TotalExp { get; }
    int Gold { get; set; }
    int Energy { get; set; }
    int Health { get; set; }
    int Satiation { get; set; }
    int Recreation { get; set; }
    int Happiness { get; set; }
    float SpeedRate { get; set; }
    float MoveSpeed { get; }
    float WorkSpeed { get; }
    float ResearchSpeed { get; }
    float ShoppingSpeed { get; }
    int Atk { get; }
    int Def { get; }
    float IdleTime { get; set; }
    long EntryBuildId { get; set; }
    float WorkProgress { get; set; }
    float AttackCooldown { get; set; }
    ActorProVo BaseProVo { get; }
    int BattleIndex { get; set; }
    bool IsValidWorkRect(BuildProxy proxy);
    float GetWorkDistance(BuildProxy proxy);
    SkinVo GetSkinVo();
    /// <summary>
    /// Generic overload constrained to SkinVo subclasses.
    /// </summary>
    T GetSkinVo<T>() where T : SkinVo;
    int AttackRangeEnemyAmount { get; }
    int ViewRangeEnemyAmount { get; }
    /// <summary>
    /// Two parabola entry points: one to a world position, one to a build given by its long id.
    /// </summary>
    void ParabolaToPosition(Vector3 position);
    void ParabolaToBuild(long buildId);
}
