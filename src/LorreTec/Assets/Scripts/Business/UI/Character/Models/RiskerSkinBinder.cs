/*
 * Holds inspector-assigned references to a character's body-part objects, looks up their renderers
 * once in Awake, and exposes them through read-only properties. It also keeps two lists of the
 * parts that take the skin color. SetSortLayerName and SetSortingOrder push one value to all
 * twenty-one part renderers at once. Every getter returns null until Awake has run, so other
 * scripts should read parts only after that.
 */
using UnityEngine;
using Anima2D;
using System.Collections.Generic;

/// <summary>
/// 风险者显示物体数据类
/// </summary>
[System.Serializable]
public class RiskerSkinBinder:MonoBehaviour
{
    /// <summary>
    /// body GO
    /// </summary>
    [SerializeField]
    private GameObject m_BodyGO;
    /// <summary>
    /// 头GO
    /// </summary>
    [SerializeField]
    private GameObject m_HeadGO;
    /// <summary>
    /// 右手ARM GO
    /// </summary>
    [SerializeField]
    private GameObject m_RArmGO;
    /// <summary>
    /// 左手ARM GO
    /// </summary>
    [SerializeField]
    private GameObject m_LArmGO;
    /// <summary>
    /// 右手ArmCoat GO
    /// </summary>
    [SerializeField]
    private GameObject m_RArmCoatGO;
    /// <summary>
    /// 左手ArmCoat GO
    /// </summary>
    [SerializeField]
    private GameObject m_LArmCoatGO;
    /// <summary>
    /// 外套GO
    /// </summary>
    [SerializeField]
    private GameObject m_CoatGO;
    /// <summary>
    /// 嘴GO
    /// </summary>
    [SerializeField]
    private GameObject m_MouthGO;
    /// <summary>
    /// 眼睛GO
    /// </summary>
    [SerializeField]
    private GameObject m_EyesGO;
    /// <summary>
    /// 眉毛GO
    /// </summary>
    [SerializeField]
    private GameObject m_BrowGO;
    /// <summary>
    /// 帽子GO
    /// </summary>
    [SerializeField]
    private GameObject m_HeadwearGO;
    /// <summary>
    /// 前头发GO
    /// </summary>
    [SerializeField]
    private GameObject m_HairFrontGO;
    /// <summary>
    /// 后头发GO
    /// </summary>
    [SerializeField]
    private GameObject m_HairBackGO;
    /// <summary>
    /// 盾牌GO
    /// </summary>
    [SerializeField]
    private GameObject m_ShieldGO;
    /// <summary>
    /// 右手武器GO
    /// </summary>
    [SerializeField]
    private GameObject m_RWeaponGO;
    /// <summary>
    /// 左手武器GO
    /// </summary> 
    [SerializeField]
    private GameObject m_LWeaponGO;
    /// <summary>
    /// 背包GO
    /// </summary>
    [SerializeField]
    private GameObject m_BoxGO;
    /// <summary>
    /// 辅助物体容器GO
    /// </summary>
    [SerializeField]
    private GameObject m_AidContainer;

    /// <summary>
    /// body
    /// </summary>
    private SpriteMeshInstance m_Body;
    /// <summary>
    /// 头
    /// </summary>
    private SpriteRenderer m_Head;
    /// <summary>
    /// 右手ARM
    /// </summary>
    private SpriteMeshInstance m_RArmMeshInstance;
    /// <summary>
    /// 右手ARM
    /// </summary>
    private SkinnedMeshRenderer m_RArmMeshRender;
    /// <summary>
    /// 左手ARM
    /// </summary>
    private SpriteMeshInstance m_LArmMeshInstance;
    /// <summary>
    /// 左手ARM
    /// </summary>
    private SkinnedMeshRenderer m_LArmMeshRender;
    /// <summary>
    /// 右手ArmCoat
    /// </summary>
    private SpriteMeshInstance m_RArmCoatMeshInstance;
    /// <summary>
    /// 右手ArmCoat
    /// </summary>
    private SkinnedMeshRenderer m_RArmCoatMeshRender;
    /// <summary>
    /// 左手ArmCoat
    /// </summary>
    private SpriteMeshInstance m_LArmCoatMeshInstance;
    /// <summary>
    /// 左手ArmCoat
    /// </summary>
    private SkinnedMeshRenderer m_LArmCoatMeshRender;
    /// <summary>
    /// 外套
    /// </summary>
    private SpriteRenderer m_Coat;
    /// <summary>
    /// 嘴
    /// </summary>
    private SpriteRenderer m_Mouth;
    /// <summary>
    /// 眼睛
    /// </summary>
    private SpriteRenderer m_Eyes;
    /// <summary>
    /// 眉毛
    /// </summary>
    private SpriteRenderer m_Brow;
    /// <summary>
    /// 帽子
    /// </summary>
    private SpriteRenderer m_Headwear;
    /// <summary>
    /// 前头发
    /// </summary>
    private SpriteRenderer m_HairFront;
    /// <summary>
    /// 后头发
    /// </summary>
    private SpriteRenderer m_HairBack;
    /// <summary>
    /// 盾牌
    /// </summary>
    private SpriteRenderer m_Shield;
    /// <summary>
    /// 右手武器
    /// </summary>
    private SpriteRenderer m_RWeapon;
    /// <summary>
    /// 左手武器
    /// </summary>
    private SpriteRenderer m_LWeapon;
    /// <summary>
    /// 背包
    /// </summary> 
    private SpriteRenderer m_Box;

    /// <summary>
    /// 皮肤颜色SpriteRender集合
    /// </summary>
    private List<SpriteRenderer> m_SpriteSkinColorList = new List<SpriteRenderer>();
    /// <summary>
    /// 皮肤颜色MeshRender集合
    /// </summary>
    private List<SpriteMeshInstance> m_MeshSkinColorList = new List<SpriteMeshInstance>();

    /// <summary>
    /// Resolves each assigned GameObject to its renderer. Every serialized reference except
    /// m_AidContainer must be assigned, or its GetComponent call fails. A part lacking the expected
    /// component leaves its field null, which then fails in the sorting setters.
    /// </summary>
    public void Awake()
    {
        //初始化
        m_Body = m_BodyGO.GetComponent<SpriteMeshInstance>();
        m_Head = m_HeadGO.GetComponent<SpriteRenderer>();

        // Each arm and arm-coat object supplies both an Anima2D SpriteMeshInstance and a
        // SkinnedMeshRenderer; both are stored and both receive the sorting values below.
        m_RArmMeshInstance = m_RArmGO.GetComponent<SpriteMeshInstance>();
        m_RArmMeshRender = m_RArmGO.GetComponent<SkinnedMeshRenderer>();
        m_LArmMeshInstance = m_LArmGO.GetComponent<SpriteMeshInstance>();
        m_LArmMeshRender = m_LArmGO.GetComponent<SkinnedMeshRenderer>();
        m_RArmCoatMeshInstance = m_RArmCoatGO.GetComponent<SpriteMeshInstance>();
        m_RArmCoatMeshRender = m_RArmCoatGO.GetComponent<SkinnedMeshRenderer>();
        m_LArmCoatMeshInstance = m_LArmCoatGO.GetComponent<SpriteMeshInstance>();
        m_LArmCoatMeshRender = m_LArmCoatGO.GetComponent<SkinnedMeshRenderer>();
        m_Coat = m_CoatGO.GetComponent<SpriteRenderer>();
        m_Mouth = m_MouthGO.GetComponent<SpriteRenderer>();
        m_Eyes = m_EyesGO.GetComponent<SpriteRenderer>();
        m_Brow = m_BrowGO.GetComponent<SpriteRenderer>();
        m_Headwear = m_HeadwearGO.GetComponent<SpriteRenderer>();
        m_HairFront = m_HairFrontGO.GetComponent<SpriteRenderer>();
        m_HairBack = m_HairBackGO.GetComponent<SpriteRenderer>();
        m_Shield = m_ShieldGO.GetComponent<SpriteRenderer>();
        m_RWeapon = m_RWeaponGO.GetComponent<SpriteRenderer>();
        m_LWeapon = m_LWeaponGO.GetComponent<SpriteRenderer>();
        m_Box = m_BoxGO.GetComponent<SpriteRenderer>();

        // Skin-color groups hold only the head sprite plus the body and two arm meshes. Arm coats,
        // coat, face parts and gear are left out, so tinting through these lists leaves them
        // unchanged.
        m_SpriteSkinColorList.Add(m_Head);
        m_MeshSkinColorList.Add(m_Body);
        m_MeshSkinColorList.Add(m_RArmMeshInstance);
        m_MeshSkinColorList.Add(m_LArmMeshInstance);
    }

    /// <summary>
    /// body
    /// </summary>
    public SpriteMeshInstance Body
    {
        // Null before Awake, like every other part getter here.
        get { return m_Body; }
    }
    /// <summary>
    /// 头
    /// </summary>
    public SpriteRenderer Head
    {
        // The head is also the only entry in SpriteSkinColorList.
        get { return m_Head; }
    }
    /// <summary>
    /// 右手ARM
    /// </summary>
    public SpriteMeshInstance RArmMeshInstance
    {
        get { return m_RArmMeshInstance; }
    }
    /// <summary>
    /// 右手ARM
    /// </summary>
    public SkinnedMeshRenderer RArmMeshRender
    {
        // The SkinnedMeshRenderer found on the same object as RArmMeshInstance.
        get { return m_RArmMeshRender; }
    }
    /// <summary>
    /// 左手ARM
    /// </summary>
    public SpriteMeshInstance LArmMeshInstance
    {
        get { return m_LArmMeshInstance; }
    }
    /// <summary>
    /// 左手ARM
    /// </summary>
    public SkinnedMeshRenderer LArmMeshRender
    {
        get { return m_LArmMeshRender; }
    }
    /// <summary>
    /// 右手ArmCoat
    /// </summary>
    public SpriteMeshInstance RArmCoatMeshInstance
    {
        get { return m_RArmCoatMeshInstance; }
    }
    /// <summary>
    /// 右手ArmCoat
    /// </summary>
    public SkinnedMeshRenderer RArmCoatMeshRender
    {
        get { return m_RArmCoatMeshRender; }
    }
    /// <summary>
    /// 左手ArmCoat
    /// </summary>
    public SpriteMeshInstance LArmCoatMeshInstance
    {
        get { return m_LArmCoatMeshInstance; }
    }
    /// <summary>
    /// 左手ArmCoat
    /// </summary>
    public SkinnedMeshRenderer LArmCoatMeshRender
    {
        get { return m_LArmCoatMeshRender; }
    }
    /// <summary>
    /// 外套
    /// </summary>
    public SpriteRenderer Coat
    {
        get { return m_Coat; }
    }
    /// <summary>
    /// 嘴
    /// </summary>
    public SpriteRenderer Mouth
    {
        get { return m_Mouth; }
    }
    /// <summary>
    /// 眼睛
    /// </summary>
    public SpriteRenderer Eyes
    {
        get { return m_Eyes; }
    }
    /// <summary>
    /// 眉毛
    /// </summary>
    public SpriteRenderer Brow
    {
        get { return m_Brow; }
    }
    /// <summary>
    /// 帽子
    /// </summary>
    public SpriteRenderer Headwear
    {
        get { return m_Headwear; }
    }
    /// <summary>
    /// 前头发
    /// </summary>
    public SpriteRenderer HairFront
    {
        get { return m_HairFront; }
    }
    /// <summary>
    /// 后头发
    /// </summary>
    public SpriteRenderer HairBack
    {
        get { return m_HairBack; }
    }
    /// <summary>
    /// 盾牌
    /// </summary>
    public SpriteRenderer Shield
    {
        get { return m_Shield; }
    }
    /// <summary>
    /// 右手武器
    /// </summary>
    public SpriteRenderer RWeapon
    {
        get { return m_RWeapon; }
    }
    /// <summary>
    /// 左手武器
    /// </summary>
    public SpriteRenderer LWeapon
    {
        get { return m_LWeapon; }
    }
    /// <summary>
    /// 背包
    /// </summary> 
    public SpriteRenderer Box
    {
        get { return m_Box; }
    }

    /// <summary>
    /// 皮肤颜色SpriteRender集合
    /// </summary>
    public List<SpriteRenderer> SpriteSkinColorList
    {
        // Returns the stored list itself, not a copy, so items a caller adds or removes stay in
        // it; MeshSkinColorList behaves the same way.
        get { return m_SpriteSkinColorList; }
    }
    /// <summary>
    /// 皮肤颜色MeshRender集合
    /// </summary>
    public List<SpriteMeshInstance> MeshSkinColorList
    {
        get { return m_MeshSkinColorList; }
    }
    /// <summary>
    /// 辅助物体容器GO
    /// </summary>
    public GameObject AidContainer
    {
        // Returned as the raw GameObject: Awake resolves no component on it, and neither sorting
        // setter touches it or its children.
        get { return m_AidContainer; }
    }

    /// <summary>
    /// Writes one sorting layer name to every part, including both components of each arm and
    /// arm-coat object. Requires Awake to have filled all fields.
    /// </summary>
    public void SetSortLayerName(string layerName)
    {
        // m_Body is a SpriteMeshInstance rather than a Renderer, but it takes the same
        // sortingLayerName value as the others.
        m_Body.sortingLayerName = layerName;
        m_Head.sortingLayerName = layerName;
        m_RArmMeshInstance.sortingLayerName = layerName;
        m_RArmMeshRender.sortingLayerName = layerName;
        m_LArmMeshInstance.sortingLayerName = layerName;
        m_LArmMeshRender.sortingLayerName = layerName;
        m_RArmCoatMeshInstance.sortingLayerName = layerName;
        m_RArmCoatMeshRender.sortingLayerName = layerName;
        m_LArmCoatMeshInstance.sortingLayerName = layerName;
        m_LArmCoatMeshRender.sortingLayerName = layerName;
        m_Coat.sortingLayerName = layerName;
        m_Mouth.sortingLayerName = layerName;
        m_Eyes.sortingLayerName = layerName;
        m_Brow.sortingLayerName = layerName;
        m_Headwear.sortingLayerName = layerName;
        m_HairFront.sortingLayerName = layerName;
        m_HairBack.sortingLayerName = layerName;
        m_Shield.sortingLayerName = layerName;
        m_RWeapon.sortingLayerName = layerName;
        m_LWeapon.sortingLayerName = layerName;
        m_Box.sortingLayerName = layerName;
    }

    /// <summary>
    /// Gives every part the same sortingOrder; the argument named layer is an order value, not a
    /// layer. Because all parts get an equal value, this call does not decide their order relative
    /// to each other.
    /// </summary>
    public void SetSortingOrder(int layer)
    {
        m_Body.sortingOrder = layer;
        m_Head.sortingOrder = layer;
        m_RArmMeshInstance.sortingOrder = layer;
        m_RArmMeshRender.sortingOrder = layer;
        m_LArmMeshInstance.sortingOrder = layer;
        m_LArmMeshRender.sortingOrder = layer;
        m_RArmCoatMeshInstance.sortingOrder = layer;
        m_RArmCoatMeshRender.sortingOrder = layer;
        m_LArmCoatMeshInstance.sortingOrder = layer;
        m_LArmCoatMeshRender.sortingOrder = layer;
        m_Coat.sortingOrder = layer;
        m_Mouth.sortingOrder = layer;
        m_Eyes.sortingOrder = layer;
        m_Brow.sortingOrder = layer;
        m_Headwear.sortingOrder = layer;
        m_HairFront.sortingOrder = layer;
        m_HairBack.sortingOrder = layer;
        m_Shield.sortingOrder = layer;
        m_RWeapon.sortingOrder = layer;
        m_LWeapon.sortingOrder = layer;
        m_Box.sortingOrder = layer;
    }
}
