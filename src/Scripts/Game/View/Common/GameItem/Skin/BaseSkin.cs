/*
 * Base for pooled visual skins. It keeps display settings (direction, scale, layer, sorting,
 * visibility, mask, input) in fields and applies them to a GameObject once one exists. Init first
 * asks the subclass for a cached GameObject; otherwise it starts an async prefab load whose
 * callback instantiates one. Either path ends in UpdateState, which reassigns each property to
 * itself so the setters push stored values onto the object, then calls UpdateSkin. Recover removes
 * a pending loader, hands the object back through RecoverSkinCache, and restores defaults for the
 * next Init.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;

public abstract class BaseSkin<T> where T : SkinVo
{

    protected GameObject m_Skin;
    protected T m_SkinVo;
    protected Transform m_Parent;
    protected bool m_IsGray;

    protected DirectionType m_DirectionType = DirectionType.RightDown;
    protected float m_Scale = 1f;
    protected bool m_Visible = true;
    protected int m_Layer = 10;
    protected string m_SortLayerName = "GameMap";
    protected int m_SortingOrder;
    protected InputColliderHandler m_InputColliderHandler;
    protected bool m_InputEnabled;
    protected long m_InputId;
    protected TagType m_InputTagType;
    protected bool m_IsUnderMask;
    /// <summary>
    /// Non-zero while an async load started by Init is pending. Recover uses it to remove that
    /// loader.
    /// </summary>
    protected uint m_LoaderId;

    protected abstract GameObject GetSkinCache();
    protected abstract void RecoverSkinCache();
    public abstract void UpdateSkin();

    //初始化资源加载ResLoader，委托资源后执行初始化
    public virtual void Init(T vo, PrefabSubFolderName folder, Transform parent)
    {
        m_SkinVo = vo;
        m_Parent = parent;
        // A skin still attached from an earlier Init is kept and only restyled, not fetched again.
        if (m_Skin == null)
        {
            m_Skin = GetSkinCache();
        }
        if (m_Skin == null)
        {
            // Until the load completes, m_Skin stays null, so property setters only store their
            // values. SkinLoadComplete applies them afterwards.
            m_LoaderId = Singleton<GameResMgr>.Instance.GetPrefabAsync(m_SkinVo.PrefabName, folder, SkinLoadComplete);
        }
        else
        {
            UpdateState();
        }
    }


    public virtual void InitInputCollider(long id, TagType tag)
    {
        m_InputTagType = tag;
        // Set through the properties so an existing collider handler is updated. A new handler is
        // only added here if the skin already exists; otherwise UpdateState adds it after loading.
        InputId = id;
        InputEnabled = true;
        if (m_InputEnabled && m_Skin != null)
        {
            m_InputColliderHandler = MapUtils.AddInputCollderHandler(m_Skin.gameObject, m_InputId, m_InputTagType, true);
        }
    }


    protected virtual void SkinLoadComplete(object data, object args)
    {
        m_LoaderId = 0;
        m_Skin = GameObject.Instantiate(data as UnityEngine.Object) as GameObject;
        UpdateState();
    }

    protected virtual void UpdateState()
    {
        // Each self-assignment runs the setter against the now-present m_Skin. Without this,
        // values set while loading was pending would never reach the GameObject.
        Direction = Direction;
        Layer = Layer;
        SortLayerName = SortLayerName;
        SortingOrder = SortingOrder;
        Visible = Visible;
        IsUnderMask = IsUnderMask;

        m_Skin.transform.SetParent(m_Parent);
        // Scale is applied after reparenting. Its setter re-runs Direction, so localScale is
        // rebuilt under the new parent.
        Scale = Scale;
        m_Skin.transform.localPosition = Vector3.zero;
        // The collider handler is re-added on every UpdateState while input is enabled, then its
        // id and enabled state are synced again.
        if (InputEnabled)
        {
            m_InputColliderHandler = MapUtils.AddInputCollderHandler(m_Skin.gameObject, m_InputId, m_InputTagType, false);
            InputId = InputId;
            InputEnabled = InputEnabled;
        }
        UpdateSkin();
    }

    public virtual DirectionType Direction
    {
        get => m_DirectionType;
        set
        {
            m_DirectionType = value;
            if (m_Skin != null)
            {
                // Left-facing directions mirror the x scale. For example, Scale 0.15 with LeftDown
                // gives (-0.15, 0.15, 0.15).
                switch (m_DirectionType)
                {
                    case DirectionType.RightDown:
                    case DirectionType.RightUp:
                        m_Skin.transform.localScale = new Vector3(Scale, Scale, Scale);
                        break;
                    case DirectionType.LeftUp:
                    case DirectionType.LeftDown:
                        m_Skin.transform.localScale = new Vector3(-Scale, Scale, Scale);
                        break;
                }
                m_Skin.transform.localPosition = Vector3.zero;
            }
        }
    }

    public virtual float Scale
    {
        get => m_Scale;
        set
        {
            m_Scale = value;
            Direction = Direction; //重复赋值触发设值逻辑
        }
    }

    public bool Visible
    {
        get => m_Visible;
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
        get => m_Layer;
        set
        {
            m_Layer = value;
            if (m_Skin != null)
            {
                GameObjectUtils.SetAllChildLayer(m_Skin, m_Layer);
            }
        }
    }

    public virtual string SortLayerName
    {
        get => m_SortLayerName;
        // The base setters only store sorting values. Subclasses such as BuildSkin override them
        // to push the values to a renderer.
        set
        {
            m_SortLayerName = value;
        }
    }

    public virtual int SortingOrder
    {
        get => m_SortingOrder;
        set
        {
            m_SortingOrder = value;
        }
    }

    public long InputId
    {
        get => m_InputId;
        set
        {
            m_InputId = value;
            if (m_InputColliderHandler != null)
            {
                m_InputColliderHandler.Id = m_InputId;
            }
        }
    }

    public bool InputEnabled
    {
        get => m_InputEnabled;
        set
        {
            m_InputEnabled = value;
            if (m_InputColliderHandler != null)
            {
                m_InputColliderHandler.Enabled = m_InputEnabled;
            }
        }
    }

    public bool IsUnderMask
    {
        get => m_IsUnderMask;
        set
        {
            m_IsUnderMask = value;
            if (m_Skin != null)
            {
                GameObjectUtils.SetAllChildIsUnderMask(m_Skin, m_IsUnderMask);
            }
        }
    }

    public virtual bool IsGray
    {
        get => m_IsGray;
        set
        {
            m_IsGray = value;
        }
    }

    public GameObject DisplayObject => m_Skin;

    public virtual void Impl() { }

    /// <summary>
    /// 回收Skin 缓存池
    /// </summary>
    public virtual void Recover()
    {
        // The load started by Init is removed, and its id cleared, before the skin is reset for
        // reuse.
        if (m_LoaderId > 0)
        {
            Singleton<GameResMgr>.Instance.RemoveLoader(m_LoaderId);
            m_LoaderId = 0;
        }
        // Cleared while m_Skin still exists, so the mask flag is reset on the children before
        // RecoverSkinCache hands the object back.
        IsUnderMask = false;
        RecoverSkinCache();
        m_InputEnabled = false;
        m_InputColliderHandler = null;
        m_IsGray = false;
        // 回到地图的层(界面借用时改成了UI层)
        m_Layer = 10;
        m_SortLayerName = "GameMap";
        m_SortingOrder = 0;
        // m_Skin is already null here, so this only resets the stored scale for the next Init.
        Scale = 1f;
        m_Parent = null;
        m_SkinVo = null;
    }


}
