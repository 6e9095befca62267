/*
 * Runs one battle stage built from a BattleConfigVo: it lays its tiles under a root transform,
 * stamps its index on the team and brings listed fighters onto the stage. Enemies come in waves,
 * one per entry in Config.Events, and every wave is read from Events[0]. When SetEnemyDead empties
 * a wave, that event is dropped, and RefreshEvents spawns the next wave or declares victory. Each
 * outcome is reported as a Finished event carrying a BattleResultType. While any fighter is on the
 * stage the parser receives updates, and OnUpdate moves the focused camera and the fighters'
 * progress. Recover sends the team back to the map before pooling.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Task;

public abstract class BaseBattleParser : EventListener<BattleEventType>, IBattleParser, IPoolInstance, IUpdate, IMonoHandler
{
	protected BattleConfigVo m_Config;
	protected Transform m_Root;
	protected Transform m_ActorTransform;
	protected Transform m_TileTransform;
	protected bool m_IsFocus;
	protected Camera m_Camera;
	/// <summary>
	/// Tile renderers kept across uses; ClearTiles parks them and GetTileRender hands them out
	/// again by index.
	/// </summary>
	protected List<SpriteRenderer> m_Tiles = new List<SpriteRenderer>();
	/// <summary>
	/// Enemies of the current wave by id; empty means the wave is cleared or not yet spawned.
	/// </summary>
	protected Dictionary<long, BattleEnemyActor> m_EnemyStore = new Dictionary<long, BattleEnemyActor>();
	/// <summary>
	/// Horizontal spacing between tiles; FillTiles also divides the stage distance by it to count
	/// tiles.
	/// </summary>
	protected const float TileWidth = 20.48f;
	protected const float CameraHeightScale = 0.5f;
	protected const float CameraZ = -100f;
	/// <summary>
	/// Fighters and enemies get a random local y between ActorMinY and ActorMaxY.
	/// </summary>
	protected const float ActorMinY = 1.2f;
	protected const float ActorMaxY = 2.4f;
	protected const float ActorEntryX = -2f;
	/// <summary>
	/// Per-enemy width of the random spawn spread along x; ActorEntry also assigns it as an
	/// entering fighter's scale.
	/// </summary>
	protected const float EnemyExcursionDistanceX = 0.3f;

	/// <summary>
	/// FillTiles must run first, because it creates m_ActorTransform, under which InitActors and
	/// RefreshEvents parent actors.
	/// </summary>
	public void Init(BattleConfigVo config, Transform parent)
	{
		m_Config = config;
		FillTiles(parent);
		InitActors();
		RefreshEvents();
	}

	protected virtual void InitActors()
	{
		// Every team member gets the battle index, which BattleManager uses to find this parser
		// from an actor.
		if (m_Config.Fighters != null && m_Config.Fighters.Count > 0) 
		{
			var iMax = m_Config.Fighters.Count;
			for (int i = 0; i < iMax; i++) 
			{
				IActor actor = MapManager.Instance.GetActor(m_Config.Fighters[i]);
				if (actor != null) 
				{
					actor.BattleIndex = m_Config.Index;
				}
			}
		}

		if (m_Config.InBattleFighters != null && m_Config.InBattleFighters.Count > 0) 
		{
			Dictionary<long, float>.Enumerator en = m_Config.InBattleFighters.GetEnumerator();
			while (en.MoveNext()) 
			{
				// Only fighters with a non-negative stored x are brought in, and the stored value
				// becomes their entry x.
				if (en.Current.Value >= 0) {
					RiskerVo riskerVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(en.Current.Key);
					Model<RiskerModel, RiskerModelEvent>.Instance.UpdateActorVo(riskerVo).FreeActor();
					ActorEntry(en.Current.Key, en.Current.Value);
				}
			}
			en.Dispose();
		}
	}

	public virtual void ActorEntry(long id, float distance = ActorEntryX)
	{
		// An id already listed keeps its stored distance, though the distance argument still sets
		// its position.
		if (!m_Config.InBattleFighters.ContainsKey(id)) 
		{
			m_Config.InBattleFighters.Add(id, distance);
        }
        //调整战场
		var actor = MapManager.Instance.GetActor(id);
        // Stops the map camera from following an actor that is moving into the stage.
        if (CameraManager.Instance.FollowTarget == actor.DisplyObject)
        {
            CameraManager.Instance.StopFollow();
        }
		actor.DisplyObject.transform.SetParent(m_ActorTransform);
		float localY = RandomUtils.GetRandom(ActorMinY, ActorMaxY);
		actor.LocalPosition = new Vector3(distance, localY);
		actor.IdeaStateType = IdeaStateType.BattleActor;
		actor.Scale = EnemyExcursionDistanceX;
		actor.ViewRangeHandler.enabled = false;
		// At least one fighter is now listed, so the parser is registered for OnUpdate.
		if (m_Config.InBattleFighters.Count > 0) 
		{
			UpdateManager.Instance.AddHandler(this);
		}
    }

	public virtual void ActorExit(long id)
	{
		if (m_Config.InBattleFighters.ContainsKey(id)) 
		{
			m_Config.InBattleFighters.Remove(id);
            //调整战场
			var actor = MapManager.Instance.GetActor(id);
            // The actor goes back on the map at scale 0.15, placed on the road tile nearest the
            // stage's entry position.
            actor.Scale = 0.15f;
            Singleton<MapManager>.Instance.AddActor(actor);
			actor.LocalPosition = Vector3.zero;
			Vector2Int targetIso = MapManager.Instance.GetNearValidRoadIsoPosition(Config.EntryIsoPosition,false);
			actor.Position = MapManager.Instance.GetWorldPosition(targetIso);
			// The last fighter leaving stops updates.
			if (m_Config.InBattleFighters.Count <= 0) 
			{
				UpdateManager.Instance.RemoveHandler(this);
			}
		}
	}

	public void ActorRallyDone(long id)
	{
		if (!m_Config.RallyFighters.Contains(id)) 
		{
			m_Config.RallyFighters.Add(id);
		}
	}

	public bool IsRallyDone()
	{
		// Rally ids are deduplicated, so with 3 fighters the team is gathered once 3 distinct ids
		// have reported.
		return m_Config.RallyFighters.Count == m_Config.Fighters.Count;
	}

	#region 删除队伍与剔除战斗
	/// <summary>
	/// Drops the id from all three team lists. Losing the last team member cancels the battle,
	/// which makes BattleManager run its callback and pool this parser.
	/// </summary>
	public void RemoveActor(long id)
	{
		if (m_Config.InBattleFighters.ContainsKey(id)) 
		{
			m_Config.InBattleFighters.Remove(id);
		}
		if (m_Config.RallyFighters.Contains(id))
		{
			m_Config.RallyFighters.Remove(id);
		}
		if (m_Config.Fighters.Contains(id)) 
		{
			m_Config.Fighters.Remove(id);

			if (m_Config.Fighters.Count <= 0) 
			{
				BattleCancel();
			}
		}
	}

	/// <summary>
	/// 盘点小队
	/// </summary>
	public virtual void Repatriate()
	{
		// Sends the whole team back. Each fighter's BattleIndex is cleared, entered fighters leave
		// the entry building and the stage, and actors in battle state or alive outside any
		// building are reset. The lists are cleared only after the loop, whose bound is fixed at
		// the start.
		for (int i = 0,iMax = m_Config.Fighters.Count; i < iMax; i++) 
		{
			long id = m_Config.Fighters[i];
			RiskerActor actor = MapManager.Instance.GetActor<RiskerActor>(id);
			actor.BattleIndex = 0;
            //退出出入口的战斗状态
			if (IsFighting(id)) 
            {
				BuildProxy biuldProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_Config.EntryIsoPosition);
				if(biuldProxy != null)
				{
					biuldProxy.Exit(id);
				}

				ActorExit(id);
			}
			if (actor.IdeaStateType == IdeaStateType.BattleActor || 
				(actor.EntryBuildId <= 0 && !actor.IsDead)) 
			{
				actor.IdeaStateType = IdeaStateType.Reset;
			}
		}
		m_Config.Fighters.Clear();
		m_Config.InBattleFighters.Clear();
		m_Config.RallyFighters.Clear();
	}

	/// <summary>
	/// 重组队伍
	/// </summary>
	public void ReMakeTeam(List<long> menbers)
	{
		// Only an empty team can be replaced, for example after Repatriate; otherwise a warning is
		// logged and nothing changes.
		if (m_Config.Fighters.Count > 0) {
			LogMgr.Instance.LogWarning("旧的队伍并没有解散，不能重组");
		} else {
			m_Config.Fighters.AddRange(menbers);
			InitActors();
		}
	}
	#endregion

	#region 战斗
	private void RefreshEvents()
	{
		// Runs only once the current wave is gone.
		if (m_EnemyStore.Count <= 0) 
		{
			if (m_Config.Events.Count > 0) 
			{
				// Exactly one event left means the final wave, which is announced as a boss.
				if (m_Config.Events.Count == 1) {
					string desc = "前方高能！Boss出现了，大家要小心！";
					AddLog(desc);
				}
				var battleEvent = m_Config.Events[0];

				// Keys are copied first so the dictionary can be written while looping. Each
				// entered fighter's stored x becomes the wave's distance minus 2.
				var fighterList = m_Config.InBattleFighters.Keys.ToList();
				for (int i = 0; i < fighterList.Count; i++) 
				{
					long id = fighterList [i];
					m_Config.InBattleFighters[id] = battleEvent.Distance-2f;
				}
				int len = battleEvent.Enemys.Count;
				for (int i = 0; i < len; i++) 
				{
					var enemyVo = battleEvent.Enemys [i];
					BattleEnemyActor actor = PoolManager.Instance.Impl<BattleEnemyActor>();
					actor.Init(enemyVo);
					// Enemies join both this stage's store and the map's actor list, and take the
					// stage's battle index.
					m_EnemyStore.Add(actor.Id, actor);
					Singleton<MapManager>.Instance.AddActor(actor);
					actor.DisplyObject.transform.SetParent(m_ActorTransform);
					actor.LocalPosition = GetEnemyBornPosition(); 
					actor.BattleIndex = m_Config.Index;

					actor.FreeActor();
				}
				DispatchEvent(BattleEventType.ProgressUpdate,null);
				// Every enemy's view range handler is given the whole wave list; a single enemy
				// skips this.
				ShareViewRangeHandler(m_EnemyStore);
			} 
			else 
			{
				// No events left means victory, which BattleManager turns into the callback before
				// pooling this parser.
				BattleVictory();
			}
		}
	}

	private void ShareViewRangeHandler(Dictionary<long, BattleEnemyActor> store)
	{
		if (store.Values.Count > 1) 
		{
			var actorList = store.Values.ToList<IActor>();
			var iMax = actorList.Count;
			for (int i = 0; i < iMax; i++) 
			{
				actorList[i].ViewRangeHandler.AddShareRangeActor(actorList);
			}
		}
	}

	public Vector3 GetEnemyBornPosition()
	{
		if(m_Config != null && m_Config.Events.Count > 0)
		{
			var battleEvent = m_Config.Events[0];
			float localY = RandomUtils.GetRandom(ActorMinY, ActorMaxY);
			// With 4 enemies at distance 30, x falls between 30 and 31.2; with no config or events
			// the result is the zero vector.
			float maxRangeX = battleEvent.Enemys.Count * EnemyExcursionDistanceX;
			float localX = RandomUtils.GetRandom(0,maxRangeX);
			return new Vector3(battleEvent.Distance + localX, localY);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// 战胜怪物
	/// </summary>
	public virtual void SetEnemyDead(long id)
	{
		if (m_EnemyStore.ContainsKey(id)) 
		{
			var actor = m_EnemyStore[id];
			m_EnemyStore.Remove(id);
			MapManager.Instance.RemoveActor(actor,false);
			actor.PlayDeadThenRecover();

			// On the last enemy of the wave, the wave's box reward is paid to the whole team, the
			// event is dropped and RefreshEvents moves on.
			if (m_EnemyStore.Count <= 0) {
				BattleEventVo eventVo = m_Config.Events [0];
				if (eventVo.BoxReward > 0) 
				{
					Reward.RewardConfigLO config = Reward.RewardConfigLO.Get(eventVo.BoxReward);
					if(config != null)
					{
						var list = Model<RewardModel, BaseModelEvent>.Instance.GetRewardList(config, 1f);
						if(list != null)
						{
							string desc = "发现宝箱，获得" + ColorUtils.SetTextColor(list.GetDesc(",") , "#FFFF00") + "。";
							AddLog(desc);
							list.WriteIn(m_Config.Fighters, 1f,false, true);
						}
					}
				}
				m_Config.Events.RemoveAt(0);
				RefreshEvents();
			}
		}
	}
		
    public float Progress
    {
		get
        {
			// Fraction of events cleared: with MaxEvent 5 and 2 left it returns 0.6. Nothing
			// cleared returns 0, which also covers MaxEvent 0 with no events.
			if (m_Config.Events.Count == m_Config.MaxEvent) {
				return 0f;
            }
			return (float)(m_Config.MaxEvent - m_Config.Events.Count)/(float)m_Config.MaxEvent;
        }
    }

	/// <summary>
	/// 阵亡己方
	/// </summary>
	public virtual void SetFriendDead(long id)
	{
		
	}

	/// <summary>
	/// 剩余战况
	/// </summary>
	public virtual int RemainEventAmount
    {
		get 
        {
			return m_Config.Events.Count;
        }
    }

	/// <summary>
	/// Counts team members whether or not they have entered, plus current enemies; IsFighting
	/// counts only entered fighters and enemies.
	/// </summary>
	public virtual bool HasFighter(long id)
	{
		if (m_Config.Fighters.Contains(id)) {
			return true;
		}
		if (m_EnemyStore.ContainsKey(id)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// 战斗中的怪物编队里有自己
	/// </summary>
	public virtual bool IsFighting(long id)
	{
		if (m_Config.InBattleFighters.ContainsKey(id)) {
			return true;
		}
		if (m_EnemyStore.ContainsKey(id)) {
			return true;
		}
		return false;
	}
	#endregion
	protected virtual void FillTiles(Transform parent)
	{
		ClearTiles();
		if (m_Root == null) {
			m_Root = new GameObject().transform;
			m_Root.SetParent(parent);
		}
		// Stages stack 5 units apart on y by index, so index 3 sits at y -15.
		m_Root.localPosition = new Vector3(0, -5 * m_Config.Index, 0);
		m_Root.gameObject.name = "BattleStage:" + m_Config.Index;

		if (m_ActorTransform == null) {
			m_ActorTransform = new GameObject().transform;
			m_ActorTransform.SetParent(m_Root);
			m_ActorTransform.localPosition = Vector3.zero;
			m_ActorTransform.gameObject.name = "Actors";
		}
		if (m_TileTransform == null) {
			m_TileTransform = new GameObject().transform;
			m_TileTransform.SetParent(m_Root);
			m_TileTransform.localPosition = new Vector3(0, 0, 5);
			m_TileTransform.gameObject.name = "Tiles";
		}

		// A 50-unit stage needs ceil(50 / 20.48) = 3 tiles, placed at x 0, 20.48 and 40.96.
		int num = Mathf.CeilToInt(m_Config.Distance / TileWidth);
		for (int i = 0; i < num; i++) 
		{
			SpriteRenderer tileRender = GetTileRender(i);
			tileRender.gameObject.SetActive(true);
			tileRender.transform.SetParent(m_TileTransform);
			tileRender.transform.localPosition = new Vector3(i * TileWidth , 0, 5f);
			tileRender.gameObject.layer = 10;
			Sprite spt = GameResMgr.Instance.GetSprite(m_Config.MapTileName, TextureSubFolderName.BattleStages);
			tileRender.sprite = spt;
		}
	}
	protected virtual void ClearTiles()
	{
		// Tiles stay in m_Tiles for reuse; only their objects are hidden and parked under the
		// cache transform.
		int l = m_Tiles.Count;
		for (int i = 0; i < l; i++) 
		{
			SpriteRenderer render = m_Tiles[i];
			render.gameObject.SetActive(false);
			render.gameObject.transform.SetParent(GameResMgr.Instance.CacheTransform);
		}
	}
	protected virtual SpriteRenderer GetTileRender(int index)
	{
		// Grows the list one new renderer at a time until the index exists.
		while (index >= m_Tiles.Count) 
		{
			GameObject tile = new GameObject();
			tile.name = "Tile_" + m_Tiles.Count;
			SpriteRenderer render = tile.AddComponent<SpriteRenderer>();
			m_Tiles.Add(render);
		}
		return m_Tiles[index];
	}
	public virtual float Distance
	{
		get 
		{
			return m_Config.Distance;
		}
	}
	public virtual void OnUpdate(float deltaTime)
	{
		// The camera follows the furthest-forward entered fighter and is clamped so its view stays
		// on the stage. With a 1920x1080 screen and orthographic size 1, cameraWidth is 1920 / 540
		// * 2 / 2 ≈ 3.56, so x stays between 3.56 and Distance - 3.56.
		float widthSize = UnityEngine.Camera.main.pixelWidth;
		float heightSize = UnityEngine.Camera.main.pixelHeight;
        float orthographicSize = (m_Camera != null) ? m_Camera.orthographicSize : 1f;
        float cameraWidth = (widthSize / (heightSize * CameraHeightScale) * 2f) * orthographicSize;
		cameraWidth = cameraWidth / 2f;
		float maxPosition = m_Config.Distance - cameraWidth;
		float minPosition = -999f;
		if (m_Config.InBattleFighters.Count > 0) 
		{
			var actorFTor = m_Config.InBattleFighters.GetEnumerator();
			while (actorFTor.MoveNext()) 
			{
				var actor = MapManager.Instance.GetActor(actorFTor.Current.Key);
				// Each fighter's work progress is its x as a share of the stage length.
				actor.WorkProgress = (actor.LocalPosition.x)/m_Config.Distance;
				if (minPosition < actor.LocalPosition.x) 
				{
					minPosition = actor.LocalPosition.x;
				}
			}
			actorFTor.Dispose();
		} 
		else 
		{
			minPosition = cameraWidth;
		}

		if (minPosition < cameraWidth) 
		{
			minPosition = cameraWidth;
		}
		// The upper clamp is applied last, so on a stage shorter than the view the camera sits at
		// Distance - cameraWidth.
		if (minPosition > maxPosition) 
		{
			minPosition = maxPosition;
		}
		if (m_Camera != null) 
		{
			m_Camera.transform.localPosition = new Vector3(minPosition, 2.5f, -100);
		}
	}
	public bool IsFocus
	{
		get
		{
			return m_IsFocus;
		}
		set
		{
			// Focusing takes the shared battle camera, parents it under this stage and positions
			// it at once through OnUpdate. Unfocusing only forgets the reference.
			m_IsFocus = value;
			if (m_IsFocus) 
			{
				//将相机放置到战斗场景中
                m_Camera = Model<BattleModel, BaseModelEvent>.Instance.Camera;
                m_Camera.transform.SetParent(m_Root);
                OnUpdate(0f);
			}
            else
            {
                m_Camera = null;
            }
        }
    }
    public BattleConfigVo Config
    {
        get
        {
            return m_Config;
        }
    }
	/// <summary>
	/// Each outcome is a Finished event whose argument is the BattleResultType that BattleManager
	/// casts back.
	/// </summary>
	public virtual void BattleVictory()
	{
		DispatchEvent(BattleEventType.Finished, BattleResultType.Victory);
	}
	public virtual void BattleFail()
	{
		DispatchEvent(BattleEventType.Finished, BattleResultType.Defeat);
	}

	public virtual void BattleCancel()
	{
		DispatchEvent(BattleEventType.Finished, BattleResultType.Cancel);
	}

	public void AddLog(string info)
	{
		m_Config.Logs.Add(info);
		DispatchEvent(BattleEventType.LogUpdate, null);
	}
	#region poolInstance
	public int Index
	{
		get
		{
			return m_Config.Index;
		}
	}

	public virtual void Impl()
	{
	}
	/// <summary>
	/// Clears tiles, listeners, focus and updates, sends the team to the map through Repatriate,
	/// then locks, unmaps and pools the remaining enemies. m_Root and the tile objects stay for
	/// reuse by the next Init.
	/// </summary>
	public virtual void Recover()
	{
		ClearTiles();
		ClearEventListener();
		IsFocus = false;
		UpdateManager.Instance.RemoveHandler(this);
		Repatriate();
		if (m_EnemyStore.Count > 0) 
		{
			var iter = m_EnemyStore.GetEnumerator();
			while (iter.MoveNext())
			{
				iter.Current.Value.LockActor();
                MapManager.Instance.RemoveActor(iter.Current.Value, false);
                PoolManager.Instance.Recover(iter.Current.Value);
			}
			iter.Dispose();
			m_EnemyStore.Clear();
		}
	}
	#endregion
}
