/*
 * Building skin that adds sprite display on top of the base skin. It keeps the GameObject's
 * SpriteRenderer and SpriteGrayFx, and its setters push overlay colour, sorting layer and order,
 * and gray state to them. Both the cache path and the load path capture these components before
 * UpdateState. UpdateState reapplies the stored values after the base class has applied its own.
 * On recovery, the renderer and gray effect are reset and released along with the pooled
 * GameObject.
 */
using System;
using UnityEngine;

public class BuildSkin : BaseSkin<SkinVo>, IPoolInstance
{

    private SpriteRenderer m_Render;
    private SpriteGrayFx m_GrayFx;
    private Color m_OverlayColor = Color.white;

    protected override GameObject GetSkinCache()
    {
        GameObject go = Singleton<PrefabCacheManager>.Instance.GetGameObject(m_SkinVo.PrefabName);
        if (go != null)
        {
            // The components are captured here because a cached object never goes through
            // SkinLoadComplete.
            m_Render = go.GetComponent<SpriteRenderer>();
            m_GrayFx = go.GetComponent<SpriteGrayFx>();
        }
        return go;
    }

    protected override void SkinLoadComplete(object data, object args)
    {
        m_Skin = GameObject.Instantiate(data as UnityEngine.Object) as GameObject;
        m_Render = m_Skin.GetComponent<SpriteRenderer>();
        m_GrayFx = m_Skin.GetComponent<SpriteGrayFx>();
        UpdateState();
    }

    protected override void UpdateState()
    {
        // Base properties go first. The base class's sorting assignments already reach the
        // renderer through the overrides below, so the later ones repeat the same values.
        base.UpdateState();
        OverlayColor = OverlayColor;
        SortingOrder = SortingOrder;
        SortLayerName = SortLayerName;
        SortingOrder = SortingOrder;
        IsGray = IsGray;

    }

    public override void UpdateSkin()
    {

    }
    public Color OverlayColor
    {
        get => m_OverlayColor;
        set
        {
            m_OverlayColor = value;
            if (m_Render != null)
            {
                m_Render.color = m_OverlayColor;
            }
        }
    }



    public override string SortLayerName
    {
        // Only the setter is overridden; reading still returns the base field.
        set
        {
            m_SortLayerName = value;
            if (m_Render != null)
            {
                m_Render.sortingLayerName = SortLayerName;
            }
        }
    }

    public override int SortingOrder
    {
        get => m_SortingOrder;
        set
        {
            m_SortingOrder = value;
            if (m_Render != null)
            {
                m_Render.sortingOrder = m_SortingOrder;
            }
        }
    }



    public override bool IsGray
    {
        get => m_IsGray;
        set
        {
            m_IsGray = value;
            if (m_GrayFx != null)
            {
                m_GrayFx.enabled = m_IsGray;
            }
        }
    }

    protected override void RecoverSkinCache()
    {
        if (m_Render != null)
        {
            m_Render.sortingLayerName = "GameMap"; //植物的遮罩效果比较特殊，需要Map层
            m_Render.sortingOrder = 0;
            m_Render = null;
        }
        if (m_Skin != null)
        {
            m_Skin.transform.SetParent(Singleton<GameResMgr>.Instance.CacheTransform);
            m_Skin.layer = 10;
            m_Skin.transform.localScale = Vector3.one;
            m_Skin.transform.localPosition = Vector3.zero;
            m_Skin.SetActive(false);
            Singleton<PrefabCacheManager>.Instance.ReocverGameObject(m_SkinVo.PrefabName, m_Skin);
            m_Skin = null;
        }
        if (m_GrayFx != null)
        {
            m_GrayFx.enabled = false;
            m_GrayFx = null;
        }
    }

    public override void Recover()
    {
        // Runs before base.Recover, so the renderer still held here is reset to white and order 0.
        // Once RecoverSkinCache clears m_Render, these setters would only change fields.
        OverlayColor = Color.white;
        SortingOrder = 0;
        base.Recover();
    }
}
