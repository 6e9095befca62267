/*
 * Draws a resident actor as an instantiated prefab whose sprite and mesh parts are swapped to
 * match its skin data, and sends action requests to an ActorActionHandler added to that instance.
 * SkinLoadComplete instantiates the loaded prefab, takes its binder, adds the handler and replays
 * whatever action was asked for before loading finished, then calls UpdateState, which re-enables
 * the handler and re-attaches any carried actor. UpdateSkin hides every part, recolours the base
 * skin and cancels pending part loads. It then shows the parts of the regular skins, followed by
 * those of the overlay skins. Each part comes from the model's cache or from an async load tracked
 * in m_SkinPartLoaders. Recover cancels those loads and resets action and carry state before the
 * base recovery runs.
 */
using Anima2D;
using System;
using System.Collections.Generic;
using UnityEngine;
using Actor;

public class ResidentActorSkin : BaseSkin<ResidentSkinVo>, IActorSkin
{
	/// <summary>
	/// Binder component on the instantiated skin that holds the part renderers, colour lists,
	/// AidContainer and the sort setters; it stays null until SkinLoadComplete, so most methods
	/// check it first.
	/// </summary>
	protected RiskerSkinBinder m_Binder;
	/// <summary>
	/// Id of the actor held in AidContainer, with 0 meaning none. It is stored even while the
	/// binder is missing, so that UpdateState can attach the carried actor once the skin exists.
	/// </summary>
	private long m_CarryActorId;
	protected ActorActionHandler m_ActionHandler;
	/// <summary>
	/// The last requested action, callback and args. The callback and args are kept only when no
	/// handler exists yet, and SkinLoadComplete replays them.
	/// </summary>
	protected ActionType m_Action;
	protected Action<object[]> m_ActionCallback;
	protected object[] m_ActionCallbackArgs;
	protected ActionStateType m_ActionState;
	/// <summary>
	/// Part configs whose async loads are still pending. UpdateSkin and Recover cancel these loads,
	/// and PartLoadCompleteHandler removes each entry when its part arrives.
	/// </summary>
	protected List<SkinPartConfigLO> m_SkinPartLoaders = new List<SkinPartConfigLO>();

	/// <summary>
	/// Offers no cached GameObject for resident actors.
	/// </summary>
	protected override GameObject GetSkinCache()
	{
		return null;
	}

    /// <summary>
    /// The handler has to be added and initialised before the stored action is played on it.
    /// UpdateState comes last, so the handler is enabled and the carry is reapplied on the new
    /// instance.
    /// </summary>
    protected override void SkinLoadComplete(object data, object args)
	{
		m_LoaderId = 0;
		m_Skin = UnityEngine.Object.Instantiate<GameObject>(data as GameObject);
		m_Binder = m_Skin.GetComponent<RiskerSkinBinder>();
		m_ActionHandler = m_Skin.AddComponent<ActorActionHandler>();
        m_ActionHandler.Init();
		// Uses the same mapping as PlayAction: the raw stored action is converted using the
		// current ActionState and the melee flag.
		ActionType actionType = ActorProUtils.GetRiskerAction(ActionState, m_Action, m_SkinVo.IsMelee);
		m_ActionHandler.PlayAction(actionType, m_ActionCallback, m_ActionCallbackArgs);
		UpdateState();
	}
	
	/// <summary>
	/// Records the id first, then reparents the target only if the binder already exists. The
	/// target's display object goes under AidContainer with the carrier's direction, zero local
	/// rotation and a local z of -1.
	/// </summary>
	public void CarryActor(long id)
	{
		m_CarryActorId = id;
		if (m_Binder != null)
        {
			IActor targetActorPro = Singleton<MapManager>.Instance.GetActor(m_CarryActorId);
			if (targetActorPro != null)
            {
				targetActorPro.Direction = Direction;
				targetActorPro.DisplyObject.transform.SetParent(m_Binder.AidContainer.transform);
				targetActorPro.DisplyObject.transform.localEulerAngles = Vector3.zero;
				targetActorPro.DisplyObject.transform.localPosition = new Vector3(0.0f, 0.0f, -1f);
			}
		}
	}
	
	/// <summary>
	/// Does nothing when no actor is carried. Otherwise it zeroes the target's world rotation and
	/// hands the target back to MapManager. When isResetTarget is set, it moves the target to this
	/// actor's position and direction, found by m_SkinVo.Id. The carry id is cleared even if the
	/// target could not be found.
	/// </summary>
	public void StopCarryActor(bool isResetTarget = true)
	{
		if (m_CarryActorId > 0)
        {
			IActor targetActorPro = Singleton<MapManager>.Instance.GetActor(m_CarryActorId);
			if (targetActorPro != null)
            {
				targetActorPro.DisplyObject.transform.eulerAngles = Vector3.zero;
				Singleton<MapManager>.Instance.AddActor(targetActorPro);
				if (isResetTarget)
                {
					IActor actor = Singleton<MapManager>.Instance.GetActor(m_SkinVo.Id);
					if (actor != null)
                    {
						targetActorPro.Position = actor.Position;
						targetActorPro.Direction = actor.Direction;
					}
				}
			}
			m_CarryActorId = 0;
		}
	}

	public bool IsCarryingActor()
	{
		return m_CarryActorId > 0;
	}

	/// <summary>
	/// Clears the handler's callbacks, restores the "GameMap" sort layer with order 0, then parks
	/// the skin inactive under the cache transform with layer 10, unit scale and zero position.
	/// </summary>
	protected override void RecoverSkinCache()
	{
		ClearActionHandler();
		if (m_Binder != null)
        {
			m_Binder.SetSortLayerName("GameMap");
			m_Binder.SetSortingOrder(0);
		}
		if (m_Skin != null)
        {
			m_Skin.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
			m_Skin.layer = 10;
			m_Skin.transform.localScale = Vector3.one;
			m_Skin.transform.localPosition = Vector3.zero;
			m_Skin.SetActive(false);
		}
	}

	/// <summary>
	/// Forwards with no trigger callback.
	/// </summary>
	public virtual void PlayAction(ActionType action)
	{
		m_Action = action;
		PlayAction(action, null, null);
	}

	/// <summary>
	/// The raw action is stored and mapped at play time with the current ActionState. With a
	/// handler present, it plays at once and the callback is not stored. Without one, the callback
	/// and args wait for SkinLoadComplete.
	/// </summary>
	public virtual void PlayAction(ActionType action, Action<object[]> triggerHandler, params object[] args)
	{
		m_Action = action;
		ActionType actionType = ActorProUtils.GetRiskerAction(ActionState, action, m_SkinVo.IsMelee);
		if (m_ActionHandler != null)
        {
			m_ActionHandler.PlayAction(actionType, triggerHandler, args);
            return;
        }
		m_ActionCallback = triggerHandler;
		m_ActionCallbackArgs = args;
	}

	public virtual void ClearActionHandler()
	{
		if (m_ActionHandler != null)
        {
			m_ActionHandler.ClearHandler();
		}
	}

	/// <summary>
	/// Reports what the handler is actually playing, not m_Action; before the skin loads it is
	/// Idle.
	/// </summary>
	public ActionType Action
	{
		get
		{
			if (m_ActionHandler != null)
            {
				return m_ActionHandler.ActionType;
			}
			return ActionType.Idle;
		}
    }

    public virtual ActionStateType ActionState
    {
        get
        {
            return m_ActionState;
        }
        set
        {
            m_ActionState = value;
        }
    }

	/// <summary>
	/// The handler is re-enabled here because Recover disables it. The carry is reapplied after the
	/// base update so a carried actor is reparented onto the current binder.
	/// </summary>
	protected override void UpdateState()
	{
		if (m_ActionHandler != null)
        {
			m_ActionHandler.enabled = true;
		}
		base.UpdateState();
		if (m_CarryActorId > 0)
        {
			CarryActor(m_CarryActorId);
		}
	}

	/// <summary>
	/// Returns early until the skin and binder exist. Any skin type that appears in OverlySkins is
	/// skipped in the first loop, so the overlay replaces the regular skin of that type. For
	/// example, with Skins {Hair:5, Coat:7} and OverlySkins {Hair:9}, parts of 7 and then 9 are
	/// shown and 5 is never shown. Ids of 0 or less mean no skin.
	/// </summary>
	public override void UpdateSkin()
	{
		if (m_Skin == null || m_Binder == null)
        {
			return;
		}
		ResetAllSkinParts();
        //BASE SKIN

		UpdateSpritePartColor(m_Binder.SpriteSkinColorList, m_SkinVo.SkinColor);
		UpdateMeshPartColor(m_Binder.MeshSkinColorList, m_SkinVo.SkinColor);

        //切换皮肤部件
        if (m_SkinPartLoaders.Count > 0)
        {
            // Cancels loads from an earlier call before new ones start, so a late completion
            // cannot overwrite the parts chosen this time.
            int count = m_SkinPartLoaders.Count;
            for (int i = 0; i < count; i++)
            {
                Model<RiskerModel, RiskerModelEvent>.Instance.StopLoadSkinPart(m_SkinPartLoaders[i].id, PartLoadCompleteHandler);
            }
            m_SkinPartLoaders.Clear();
        }

        Dictionary<SkinType, int>.Enumerator enumerator = Vo.Skins.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (Vo.OverlySkins.ContainsKey(enumerator.Current.Key))
            {
                continue;
            }
            int skinId = enumerator.Current.Value;
            if (skinId <= 0)
            {
                continue;
            }
            SkinConfigLO skinCfg = SkinConfigLO.Get(skinId);
            List<int> partIds = skinCfg.Parts;
            if (partIds != null && partIds.Count > 0)
            {
                ShowSkinPart(partIds);
            }
        }
        enumerator.Dispose();
        enumerator = Vo.OverlySkins.GetEnumerator();
        while (enumerator.MoveNext())
        {
            int skinId = enumerator.Current.Value;
            if (skinId <= 0)
            {
                continue;
            }
            SkinConfigLO skinCfg = SkinConfigLO.Get(skinId);
            List<int> partIds = skinCfg.Parts;
            if (partIds != null && partIds.Count > 0)
            {
                ShowSkinPart(partIds);
            }
        }
        enumerator.Dispose();
    }

	/// <summary>
	/// A part found in the model's cache is applied synchronously. Otherwise it is recorded as
	/// pending and loaded asynchronously, with IsMesh choosing mesh or sprite loading.
	/// </summary>
	private void ShowSkinPart(List<int> parts)
    {
		int count = parts.Count;
		for (int i = 0; i < count; i++)
        {
			SkinPartConfigLO partCfg = SkinPartConfigLO.Get(parts[i]);
			SkinCacheVo partCacheVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetCacheSkinPart(partCfg.id);
			if (partCacheVo != null)
            {
				PartLoadCompleteHandler(partCfg, partCacheVo);
			}
            else
            {
				m_SkinPartLoaders.Add(partCfg);
				Model<RiskerModel, RiskerModelEvent>.Instance.LoadSkinPart(partCfg, IsMesh(partCfg.Type), PartLoadCompleteHandler);
			}
		}
	}

	/// <summary>
	/// Parts applied from the cache were never added to the pending list, hence the Contains check.
	/// </summary>
	private void PartLoadCompleteHandler(SkinPartConfigLO lo, SkinCacheVo cacheVo)
    {
		if (m_SkinPartLoaders.Contains(lo))
        {
			m_SkinPartLoaders.Remove(lo);
		}
		UpdateSkinPart(lo.Type, cacheVo);
	}

    /// <summary>
    /// Stores the layer name and pushes it to the binder when one exists; the part updaters read it
    /// back through SortLayerName.
    /// </summary>
    public override string SortLayerName
    {
        set
        {
            m_SortLayerName = value;
            if (m_Binder != null)
            {
                m_Binder.SetSortLayerName(m_SortLayerName);
            }
        }
    }

    public override int SortingOrder
    {
        set
        {
            m_SortingOrder = value;
            if (m_Binder != null)
            {
                m_Binder.SetSortingOrder(m_SortingOrder);
            }
        }
    }

	/// <summary>
	/// Hides every part type the model lists by passing a null cache entry.
	/// </summary>
	private void ResetAllSkinParts()
    {
		List<SkinPartType> partEnums = Model<RiskerModel, RiskerModelEvent>.Instance.SkinPartEnums;
		if (partEnums != null && partEnums.Count > 0)
        {
			int count = partEnums.Count;
			for (int i = 0; i < count; i++)
            {
				UpdateSkinPart(partEnums[i], null);
			}
		}
	}

	/// <summary>
	/// Maps a part type to its binder renderer; types with no case are ignored. This needs m_Binder
	/// to be set, so callers must wait for the skin to load.
	/// </summary>
	public void UpdateSkinPart(SkinPartType type, SkinCacheVo cacheVo)
    {
		switch (type)
        {
		case SkinPartType.RArmCoat:
			UpdateMeshPart(m_Binder.RArmCoatMeshInstance, m_Binder.RArmCoatMeshRender, cacheVo);
            break;
		case SkinPartType.LArmCoat:
			UpdateMeshPart(m_Binder.LArmCoatMeshInstance, m_Binder.LArmCoatMeshRender, cacheVo);
            break;
		case SkinPartType.Coat:
			UpdateSpritePart(m_Binder.Coat, cacheVo);
            break;
		case SkinPartType.Mouth:
			UpdateSpritePart(m_Binder.Mouth, cacheVo);
            break;
		case SkinPartType.Eyes:
			UpdateSpritePart(m_Binder.Eyes, cacheVo);
            break;
		case SkinPartType.Brow:
			UpdateSpritePart(m_Binder.Brow, cacheVo);
            break;
		case SkinPartType.Headwear:
			UpdateSpritePart(m_Binder.Headwear, cacheVo);
            break;
		case SkinPartType.HairFront:
			UpdateSpritePart(m_Binder.HairFront, cacheVo);
            break;
		case SkinPartType.HairBack:
			UpdateSpritePart(m_Binder.HairBack, cacheVo);
            break;
		case SkinPartType.Shield:
			UpdateSpritePart(m_Binder.Shield, cacheVo);
            break;
		case SkinPartType.RWeapon:
			UpdateSpritePart(m_Binder.RWeapon, cacheVo);
            break;
		case SkinPartType.LWeapon:
			UpdateSpritePart(m_Binder.LWeapon, cacheVo);
			break;
        }
	}

	/// <summary>
	/// Only the two arm coats are meshes. This has to stay in step with the mesh cases in
	/// UpdateSkinPart.
	/// </summary>
	private bool IsMesh(SkinPartType type)
    {
        switch (type)
        {
        case SkinPartType.RArmCoat:
        case SkinPartType.LArmCoat:
            return true;
        }
        return false;
	}

	/// <summary>
	/// A null entry hides the renderer. Otherwise the sprite is assigned only if it changed, and
	/// the current sorting is applied before the renderer is enabled.
	/// </summary>
	private void UpdateSpritePart(SpriteRenderer render, SkinCacheVo cacheVo)
    {
		if (cacheVo != null)
        {
			if (render.sprite != cacheVo.Sprite)
            {
				render.sprite = cacheVo.Sprite;
			}
			render.sortingLayerName = SortLayerName;
			render.sortingOrder = SortingOrder;
			render.enabled = true;
			return;
		}
		render.enabled = false;
	}

	/// <summary>
	/// The mesh is set on the SpriteMeshInstance, while sorting and visibility are set on its
	/// SkinnedMeshRenderer.
	/// </summary>
	private void UpdateMeshPart(SpriteMeshInstance meshInstance, SkinnedMeshRenderer render, SkinCacheVo cacheVo)
    {
		if (cacheVo != null)
        {
			if (meshInstance.spriteMesh != cacheVo.SpriteMesh)
            {
                meshInstance.spriteMesh = cacheVo.SpriteMesh;
			}
			render.sortingLayerName = SortLayerName;
			render.sortingOrder = SortingOrder;
			render.enabled = true;
			return;
		}
		render.enabled = false;
	}

	/// <summary>
	/// Sets the colour on every listed renderer and resyncs its sorting; a null or empty list does
	/// nothing.
	/// </summary>
	private void UpdateSpritePartColor(List<SpriteRenderer> renders, Color color)
    {
		if (renders != null && renders.Count > 0)
        {
			int count = renders.Count;
			for (int i = 0; i < count; i++)
            {
				SpriteRenderer render = renders[i];
                render.color = color;
                render.sortingLayerName = SortLayerName;
                render.sortingOrder = SortingOrder;
			}
		}
	}

	private void UpdateMeshPartColor(List<SpriteMeshInstance> meshList, Color color)
    {
		if (meshList != null && meshList.Count > 0)
        {
			int count = meshList.Count;
			for (int i = 0; i < count; i++)
            {
				SpriteMeshInstance meshInstance = meshList[i];
				meshInstance.color = color;
				meshInstance.sortingLayerName = SortLayerName;
				meshInstance.sortingOrder = SortingOrder;
			}
		}
	}

	private ResidentSkinVo Vo
    {
		get
        {
			return m_SkinVo;
		}
	}

	/// <summary>
	/// Resets the requested action to Idle.
	/// </summary>
	public override void Impl()
	{
		m_Action = ActionType.Idle;
	}

	/// <summary>
	/// Cancels pending part loads, disables the handler and clears the action and carry state, all
	/// before the base recovery.
	/// </summary>
	public override void Recover()
	{
		if (m_SkinPartLoaders.Count > 0)
        {
			int count = m_SkinPartLoaders.Count;
			for (int i = 0; i < count; i++)
            {
				Model<RiskerModel, RiskerModelEvent>.Instance.StopLoadSkinPart(m_SkinPartLoaders[i].id, PartLoadCompleteHandler);
			}
			m_SkinPartLoaders.Clear();
		}
		if (m_ActionHandler != null)
        {
			m_ActionHandler.enabled = false;
		}
		m_Action = ActionType.Idle;
		m_ActionState = ActionStateType.Idle;
		m_ActionCallback = null;
		m_ActionCallbackArgs = null;
		m_CarryActorId = 0L;
		base.Recover();
	}
}
