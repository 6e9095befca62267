/*
 * Keeps every running battle stage keyed by its index, together with the callback to run when that
 * stage ends. CreateBattle takes a pooled parser for the battle type and stores it and its
 * callback under one index. It then subscribes to the parser's Finished event and initialises it.
 * BattleCompleteHandler later drops both entries, invokes the callback with the result and returns
 * the parser to the pool. Per-actor calls find their parser through the actor's BattleIndex, which
 * the parser stamps on its team. DoAttack resolves damage or healing between two actors and shows
 * a pooled floating number, tracked until its animation completes.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// 战斗管理器
/// </summary>
public class BattleManager : Singleton<BattleManager>
{
	/// <summary>
	/// Live parsers by battle index; an index stays taken until its battle finishes or Destroy
	/// runs.
	/// </summary>
	private Dictionary<int, IBattleParser> m_ParserStore = new Dictionary<int, IBattleParser>();
	/// <summary>
	/// Result callbacks under the same index as m_ParserStore; each one is removed and run once
	/// when its battle finishes.
	/// </summary>
	private Dictionary<int, BattleCallbackVo> m_CallbackStore = new Dictionary<int, BattleCallbackVo>();
	/// <summary>
	/// Floating numbers still animating, kept so Destroy can return them to the pool.
	/// </summary>
	private List<BattleMathValue> m_MathValues = new List<BattleMathValue>();
	
	/// <summary>
	/// 预加载
	/// </summary>
	public int CreateBattle(BattleConfigVo configVo,System.Action<BattleResultType,object[]> callback, params object[] args)
	{
		// An index of zero or below asks for the smallest free one; a given index that is already
		// in use makes Dictionary.Add throw.
		if (configVo.Index <= 0) {
			configVo.Index = GetBattleIndex();
		}
		IBattleParser parser = GetParser(configVo.Type);
		m_ParserStore.Add(configVo.Index,parser);

		//战斗结束的回调
		BattleCallbackVo cbVo = new BattleCallbackVo();
		cbVo.Callback = callback;
		cbVo.Args = args;
		m_CallbackStore.Add(configVo.Index, cbVo);
		// Subscribe and store the callback before Init, because Init can already finish the
		// battle: with no events, RefreshEvents declares victory at once.
		parser.AddEventListener(BattleEventType.Finished, BattleCompleteHandler);
		parser.Init(configVo,Model<BattleModel, BaseModelEvent>.Instance.RootTransform);
		return configVo.Index;
	}

	/// <summary>
	/// 接近战斗
	/// </summary>
	public void ActorEntryBattle(long id)
	{
		// Enters the actor into the first battle that lists it but that it has not yet entered, at
		// local x 0.
		var store = m_ParserStore.GetEnumerator();
		while (store.MoveNext()) 
		{
			if(store.Current.Value.HasFighter(id))
			{
				if (!store.Current.Value.IsFighting(id)) 
				{
					store.Current.Value.ActorEntry(id, 0f);
					break;
				}
			}
		}
		store.Dispose();
	}
	
	/// <summary>
	/// 单个战斗脱离
	/// </summary>
	public void ActorExitBattle(long id)
	{
		IActor actor = MapManager.Instance.GetActor(id);
		IBattleParser parser = GetParser(actor.BattleIndex);
		if (parser != null) 
		{
			if(parser.HasFighter(id) && parser.IsFighting(id))
			{
				parser.ActorExit(id);
			}
		}
	}

	/// <summary>
	/// 取消战斗
	/// </summary>
	public void Repatriate(int index)
	{
		// Cancelling dispatches Finished with Cancel, so BattleCompleteHandler runs the callback
		// and pools the parser; unknown indexes are ignored.
		if (m_ParserStore.ContainsKey(index)) 
		{
			m_ParserStore[index].BattleCancel();
		}
	}

	/// <summary>
	/// Marks the actor as gathered in the battle named by its BattleIndex; a missing actor or
	/// battle is ignored.
	/// </summary>
	public void ActorRallyDone(long id)
	{
		IActor actor = MapManager.Instance.GetActor(id);
		if(actor != null)
		{
			IBattleParser parser = GetParser(actor.BattleIndex);
			if(parser != null)
			{
				parser.ActorRallyDone(id);
			}
		}
	}

	/// <summary>
	/// 战场集合是否到齐
	/// </summary>
	public bool IsRallyDone(int index)
	{
		IBattleParser parser = GetParser(index);
		return parser != null && parser.IsRallyDone();
	}

	/// <summary>
	/// 是否在战斗中
	/// </summary>
	public bool IsInBattle(long id)
	{
		IActor actor = MapManager.Instance.GetActor(id);
		IBattleParser parser = GetParser(actor.BattleIndex);
		return parser != null && parser.IsFighting(id);
	}

	/// <summary>
	/// 摄像机切换焦点
	/// </summary>
	public void SetFocusToStage(int stageId)
	{
		// Clearing first leaves at most one stage holding focus, since keys are unique; setting
		// IsFocus moves the shared camera under the chosen stage.
		ClearStageFocus();
		var store = m_ParserStore.GetEnumerator();
		while (store.MoveNext()) 
		{
			if (store.Current.Key == stageId) 
			{
				store.Current.Value.IsFocus = true;
			}
		}
		store.Dispose();
		Model<BattleModel, BaseModelEvent>.Instance.Camera.gameObject.SetActive(true);
	}
	/// <summary>
	/// 清空焦点
	/// </summary>
	public void ClearStageFocus()
	{
		var store = m_ParserStore.GetEnumerator();
		while (store.MoveNext()) 
		{
			store.Current.Value.IsFocus = false;
		}
		store.Dispose();
		Model<BattleModel, BaseModelEvent>.Instance.Camera.gameObject.SetActive(false);
	}
		
	/// <summary>
	/// Takes a pooled parser for the battle type; a type without a case gives null.
	/// </summary>
	private IBattleParser GetParser(BattleType type)
	{
		switch (type) 
		{
			case BattleType.Explore:
				return PoolManager.Instance.Impl<ExploreBattleParser>();
			case BattleType.Cave:
				return PoolManager.Instance.Impl<CaveBattleParser>();
			case BattleType.ToTown:
				return PoolManager.Instance.Impl<ToTownBattleParser>();
		}
		return null;
	}
	
	/// <summary>
	/// Returns the smallest positive index not in use; with stages 1, 2 and 4 running it returns 3.
	/// </summary>
	private int GetBattleIndex()
	{
		int index = 1;
		while (true) {
			if (m_ParserStore.ContainsKey(index)) {
				index++;
			} else {
				break;
			}
		}
		return index;
	}
	
	/// <summary>
	/// 战斗
	/// </summary>
	public void DoAttack(IActor sponsor, IActor target, SkillEffectType type)
	{
		if (sponsor == null || target == null)
			return;
		
		if (sponsor.IsDead || target.IsDead)
			return;

		// Damage is negative and at least 1 point: Atk 10 against Def 4 gives -6, while Atk 3
		// against Def 5 gives 2, which is clamped to -1. Cure gives Atk but never below 0; other
		// effect types give 0.
		int value = 0;
		switch (type) 
		{
			case SkillEffectType.Damage:
				value = Mathf.Min(-1,-(sponsor.ProVo.Atk - target.ProVo.Def));
				break;
			case SkillEffectType.Cure:
				value = Mathf.Max(0, sponsor.ProVo.Atk);
				break;
		}

		LogMgr.Instance.Log("【" + sponsor.Name+sponsor.Id + "】攻击【" + target.Name+target.Id + "】造成【" + value + "】伤害。");

		// Each side records the other as a battle relation, even when the value is 0.
		sponsor.AddBattleRelation(target.Id);
		target.AddBattleRelation(sponsor.Id);

		// Reward boxes take the HP change without a floating number.
		if (target.ActorType != ActorType.BattleBox) 
		{
			BattleMathValue bmv = PoolManager.Instance.Impl<BattleMathValue>();
			bmv.AddEventListener(BattleMathType.Complete, MathValuePlayComplete);
			m_MathValues.Add(bmv);
			var targetPosition = target.Position;
			// The number is shifted 5 units along negative z, then raised. A target fighting in
			// its battle gets +0.6 and a 0.25 argument; any other target gets +0.3 and 0.1.
			targetPosition.z = targetPosition.z-5f;
			IBattleParser parser = BattleManager.Instance.GetParser(target.BattleIndex);
			if (parser != null && parser.IsFighting(target.Id)) 
			{
				targetPosition.y += 0.6f;
				bmv.Play(value, Model<MapModel, MapModelEventType>.Instance.MathTransform, targetPosition,0.25f);
			}
			else 
			{
				targetPosition.y += 0.3f;
				bmv.Play(value, Model<MapModel, MapModelEventType>.Instance.MathTransform, targetPosition,0.1f);
			}
		}
		// HP changes for every target type; value is negative for damage.
		target.FixHp(value);
	}

	/// <summary>
	/// Runs when a floating number finishes: stops tracking it and returns it to the pool.
	/// </summary>
	private void MathValuePlayComplete(IEventListener<BattleMathType> target, object args = null)
	{
		BattleMathValue bmv = target as BattleMathValue;
		if (bmv != null)
		{
			m_MathValues.Remove(bmv);
			PoolManager.Instance.Recover(bmv);
		}
	}

	public void DoAttack(long sponsorId, long targetId,SkillEffectType type)
	{
		IActor sponsor = MapManager.Instance.GetActor(sponsorId);
		IActor target = MapManager.Instance.GetActor(targetId);
		DoAttack(sponsor,target,type);
	}
	/// <summary>
	/// 获取解析器
	/// </summary>
	public IBattleParser GetParser(int stageId)
	{
		if (m_ParserStore.ContainsKey(stageId)) {
			return m_ParserStore[stageId];
		}
		return null;
	}
	//有小队出现战斗结果
	private void BattleCompleteHandler(IEventListener<BattleEventType> target, object args)
	{
		// Only a parser still in the store is handled, so a repeated Finished after removal does
		// nothing. The index is freed before the callback runs, so a battle created inside the
		// callback may reuse it; the parser is pooled only after the callback returns.
		IBattleParser parser = target as IBattleParser;

		if (m_ParserStore.ContainsKey(parser.Index)) 
		{
			m_ParserStore.Remove(parser.Index);

			if (m_CallbackStore.ContainsKey(parser.Index)) 
			{
				var cb = m_CallbackStore[parser.Index];
				m_CallbackStore.Remove(parser.Index);
				
				// Parsers pass a BattleResultType as the argument of Finished.
				BattleResultType result = (BattleResultType)args;
				cb.Callback(result, cb.Args);
			}
			PoolManager.Instance.Recover(parser);
		}
	}

	/// <summary>
	/// 添加战斗记录
	/// </summary>
	public void AddBattleLog(int index,string info)
	{
		IBattleParser parser = GetParser(index);
		if (parser != null) 
		{
			parser.AddLog(info);
		}
	}

	public void RemoveActor(long id)
	{
		IActor actor = MapManager.Instance.GetActor(id);
		IBattleParser parser = GetParser(actor.BattleIndex);
		if (parser != null)
			parser.RemoveActor(id);
	}

	#region 给战斗生成单位模型
	/// <summary>
	/// Builds len reward-box enemies all named name; a len of zero or less yields an empty list.
	/// </summary>
	public List<EnemyVo> GetBoxList(int len, string skin, string name)
	{
		List<EnemyVo> list = new List<EnemyVo>();
		for (; len > 0; len--) 
		{
			EnemyVo vo = Model<BattleModel, BaseModelEvent>.Instance.GetEnemyRewardBox(skin ,name);
			vo.Name = name;
			vo.Type = ActorType.BattleBox;
			vo.ForceType = ForceType.Enemy;
			vo.IdeaType = IdeaStateType.BattleBox;
			list.Add(vo);
		}
		return list;
	}

	public List<EnemyVo> GetEnemyList(int len, int level, string skin, string name)
	{
		List<EnemyVo> list = new List<EnemyVo>();
		for (; len > 0; len--) 
		{
			EnemyVo vo = Model<BattleModel, BaseModelEvent>.Instance.GetEnemyVo(level, skin, name);
			vo.Name = name;
			vo.Type = ActorType.BattleEnemy;
			vo.ForceType = ForceType.Enemy;
			vo.IdeaType = IdeaStateType.BattleEnemy;
			// Regular enemies also copy the name onto their skin data.
			vo.SkinVo.Name = vo.Name;
			list.Add(vo);
		}
		return list;
	}

	public List<EnemyVo> GetBossList(int len, int level, string skin, string name)
	{
		List<EnemyVo> list = new List<EnemyVo>();
		for (; len > 0; len--) 
		{
			EnemyVo vo = Model<BattleModel, BaseModelEvent>.Instance.GetBossVo(level, skin, name);
			vo.Name = name;
			vo.Type = ActorType.BattleEnemy;
			vo.ForceType = ForceType.Enemy;
			vo.IdeaType = IdeaStateType.BattleEnemy;
			list.Add(vo);
		}
		return list;
	}
		
	/// <summary>
	/// Sums the TaskCost of each fighter's level config, looked up through its risker level; an
	/// empty list costs 0.
	/// </summary>
	public int GetBattleCost(List<long> fighters)
	{
		int cost = 0;
		if (fighters.Count > 0) 
		{
			for (int i = 0,iMax = fighters.Count; i < iMax; i++) 
			{
				Actor.ActorLevelConfigLO level = Actor.ActorLevelConfigLO.Get(
					                                 Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(fighters[i]).Level);
				cost += level.TaskCost;
			}
		}
		return cost;
	}
	#endregion

	public void Destroy()
	{
		// Releases the camera, then detaches and pools every parser. Pending callbacks are dropped
		// without being run.
		ClearStageFocus();
		var store = m_ParserStore.GetEnumerator();
		while (store.MoveNext()) 
		{
			store.Current.Value.RemoveEventListener(BattleEventType.Finished, BattleCompleteHandler);
			PoolManager.Instance.Recover(store.Current.Value);
		}
		store.Dispose();

		m_ParserStore.Clear();
		m_CallbackStore.Clear();
		if (m_MathValues.Count > 0) 
		{
			for (int i = 0; i < m_MathValues.Count; i++) 
			{
				PoolManager.Instance.Recover(m_MathValues[i]);
			}
			m_MathValues.Clear();
		}
	}
}
