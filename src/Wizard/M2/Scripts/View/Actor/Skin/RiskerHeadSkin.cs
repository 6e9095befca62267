/*
 * Shows a separate head, built from sprite parts, for a ResidentActor under a given parent, using
 * the "RiskerHead" prefab loaded asynchronously. Init stores the actor and parent and starts the
 * load if there is no instance yet; otherwise it reapplies state right away. SkinLoadComplete
 * instantiates the prefab and calls UpdateState, which pushes every stored property onto the
 * instance, reparents it and rebuilds its parts. UpdateSkin follows the body skin's rules but
 * keeps only head skin types and reads skin data through the actor. Recover cancels a pending
 * load, parks the instance and detaches it from the actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Actor;

public class RiskerHeadSkin : IHeadSkin
{
	private const string PrefabName = "RiskerHead";
	protected ResidentActor m_Actor;
	protected RiskerHeadSkinBinder m_Binder;
	protected GameObject m_Skin;
	protected Transform m_Parent;
	protected Dictionary<SkinType, int> m_CacheSkins = new Dictionary<SkinType, int>();
	protected List<SkinPartConfigLO> m_SkinPartLoaders = new List<SkinPartConfigLO>();
	/// <summary>
	/// These defaults hold until changed, and UpdateState applies them to a freshly loaded
	/// instance.
	/// </summary>
	protected DirectionType m_DirectionType = DirectionType.RightDown;
	protected float m_Scale = 1f;
	protected int m_SortOrder;
	protected bool m_Visible = true;
	protected int m_Layer = 10;
	protected bool m_IsUnderMask;
	/// <summary>
	/// Id of the pending prefab load, or 0 when there is none; Recover cancels a nonzero one.
	/// </summary>
	protected uint m_LoaderId;

    /// <summary>
    /// An instance kept from an earlier use is not reloaded. UpdateState moves it to the new parent
    /// instead.
    /// </summary>
    public virtual void Init(ResidentActor actor, Transform parent)
	{
		m_Actor = actor;
		m_Parent = parent;
		if (m_Skin == null)
        {
			m_LoaderId = Singleton<GameResMgr>.Instance.GetPrefabAsync("RiskerHead", PrefabSubFolderName.ActorSkinRoots, SkinLoadComplete, new object[0]);
			return;
		}
		UpdateState();
	}

	protected virtual void SkinLoadComplete(object data, object args)
	{
		m_LoaderId = 0;
		m_Skin = UnityEngine.Object.Instantiate(data as GameObject);
		m_Binder = m_Skin.GetComponent<RiskerHeadSkinBinder>();
		UpdateState();
	}

	/// <summary>
	/// Each self-assignment runs its setter, which is a no-op while m_Skin is null, so values set
	/// before loading take effect now. Scale comes after SetParent so the mirrored local scale is
	/// relative to the new parent. m_Skin must exist when this is called.
	/// </summary>
	protected virtual void UpdateState()
	{
		Direction = Direction;
		Layer = Layer;
		SortOrder = SortOrder;
		Visible = Visible;
		IsUnderMask = IsUnderMask;
		m_Skin.transform.SetParent(m_Parent);
		Scale = Scale;
		m_Skin.transform.localPosition = Vector3.zero;
		m_Skin.SetActive(m_Visible);
		UpdateSkin();
	}

	/// <summary>
	/// Vo is read through m_Actor, so this requires Init to have run. Only skins whose config type
	/// passes IsHeadSkin contribute parts, and the skin colour goes on the head sprite last.
	/// </summary>
	public void UpdateSkin()
	{
		if (m_Skin == null || m_Binder == null)
        {
			return;
		}
		ResetAllSkinParts();
		if (m_SkinPartLoaders.Count > 0)
        {
			int count = m_SkinPartLoaders.Count;
            for (int i = 0; i < count; i++)
            {
				Model<RiskerModel, RiskerModelEvent>.Instance.StopLoadSkinPart(m_SkinPartLoaders[i].id, PartLoadCompleteHandler);
			}
			m_SkinPartLoaders.Clear();
			m_CacheSkins.Clear();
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
			if (partIds != null && partIds.Count > 0 && IsHeadSkin(skinCfg.Type))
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
			if (partIds != null && partIds.Count > 0 && IsHeadSkin(skinCfg.Type))
            {
				ShowSkinPart(partIds);
			}
		}
		enumerator.Dispose();
		UpdateSpritePartColor(m_Binder.Head, Vo.SkinColor);
	}

	/// <summary>
	/// Works like the body version, except head parts are always loaded as sprites.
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
				Model<RiskerModel, RiskerModelEvent>.Instance.LoadSkinPart(partCfg, false, PartLoadCompleteHandler);
			}
		}
	}

	/// <summary>
	/// Removes the part from the pending list if present, then applies it.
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
	/// Passes every part type in the model with null; types this head does not map fall through
	/// UpdateSkinPart.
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
	/// Maps only the six face and hair parts; any other type is ignored.
	/// </summary>
	public void UpdateSkinPart(SkinPartType type, SkinCacheVo cacheVo)
    {
		switch (type)
        {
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
        }
	}

	/// <summary>
	/// Unlike the body version, this sets no per-renderer sorting; the SortOrder setter covers all
	/// child sprites.
	/// </summary>
	private void UpdateSpritePart(SpriteRenderer render, SkinCacheVo cacheVo)
    {
		if (cacheVo != null)
        {
			if (render.sprite != cacheVo.Sprite)
            {
				render.sprite = cacheVo.Sprite;
			}
			render.enabled = true;
			return;
		}
		render.enabled = false;
	}

	private void UpdateSpritePartColor(SpriteRenderer render, Color color)
    {
		if (render != null)
        {
			render.color = color;
		}
	}

	/// <summary>
	/// Only these skin types count as head skins; any other type contributes no parts to the head.
	/// </summary>
	private bool IsHeadSkin(SkinType type)
    {
        switch (type)
        {
        case SkinType.Mouth:
        case SkinType.Eyes:
        case SkinType.Brow:
        case SkinType.Headwear:
        case SkinType.Hair:
            return true;
        }
        return false;
	}

	/// <summary>
	/// Right-facing directions get a positive x scale and left-facing ones a negative x scale; any
	/// other value leaves the scale as it was. For example, Scale 1.5 facing LeftUp gives (-1.5,
	/// 1.5, 1.5).
	/// </summary>
	public virtual DirectionType Direction
	{
		get
        {
			return m_DirectionType;
		}
		set
		{
			m_DirectionType = value;
			if (m_Skin != null)
            {
				DirectionType directionType = m_DirectionType;
				if (directionType != DirectionType.RightDown && directionType != DirectionType.RightUp)
				{
					if (directionType == DirectionType.LeftUp || directionType == DirectionType.LeftDown)
					{
						m_Skin.transform.localScale = new Vector3(-Scale, Scale, Scale);
					}
				}
                else
                {
					m_Skin.transform.localScale = new Vector3(Scale, Scale, Scale);
				}
				m_Skin.transform.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Re-runs the Direction setter, so the new size keeps the mirror sign.
	/// </summary>
	public virtual float Scale
	{
		get
        {
			return m_Scale;
		}
		set
        {
			m_Scale = value;
			Direction = Direction;
		}
	}

	public bool Visible
	{
		get
        {
			return m_Visible;
		}
		set
        {
			m_Visible = value;
			if (m_Skin != null)
            {
				m_Skin.SetActive(m_Visible);
			}
		}
	}

	public virtual int Layer
	{
		get
        {
			return m_Layer;
		}
		set
        {
			m_Layer = value;
			if (m_Skin != null)
            {
				GameObjectUtils.SetAllChildLayer(m_Skin, m_Layer);
			}
		}
	}

	public virtual int SortOrder
	{
		get
        {
			return m_SortOrder;
		}
		set
        {
			m_SortOrder = value;
			if (m_Skin != null)
            {
				GameObjectUtils.SetSpriteAllChildSortingOrder(m_Skin, m_SortOrder);
			}
		}
	}

	public bool IsUnderMask
	{
		get
        {
			return m_IsUnderMask;
		}
		set
        {
			m_IsUnderMask = value;
			if (m_Skin != null)
            {
				GameObjectUtils.SetAllChildIsUnderMask(m_Skin, m_IsUnderMask);
			}
		}
	}

	private ResidentSkinVo Vo
	{
		get
        {
			return m_Actor.GetSkinVo<ResidentSkinVo>();
		}
	}

	public GameObject DisplayObject
	{
		get
        {
			return m_Skin;
		}
	}

	public virtual void Impl()
	{
	}

	/// <summary>
	/// IsUnderMask and Scale are reset after parking, while m_Skin still exists, so they apply to
	/// the cached instance. The direction is not reset, so a left-facing head is parked with x
	/// scale -1. The instance is kept for reuse by the next Init.
	/// </summary>
	public virtual void Recover()
	{
		if (m_LoaderId > 0)
        {
			Singleton<GameResMgr>.Instance.RemoveLoader(m_LoaderId);
			m_LoaderId = 0;
		}
		if (m_Skin != null)
        {
			m_Skin.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
			m_Skin.layer = 10;
			m_Skin.transform.localScale = Vector3.one;
			m_Skin.transform.localPosition = Vector3.zero;
			m_Skin.SetActive(false);
		}
		IsUnderMask = false;
		Scale = 1f;
		m_Parent = null;
		m_Actor = null;
	}
}
