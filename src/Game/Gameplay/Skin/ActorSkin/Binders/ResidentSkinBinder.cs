/*
 * Binds the parts of a resident's layered sprite skin. The inspector assigns one GameObject per
 * part, and Awake caches each part's SpriteRenderer. The getters and the two sorting setters then
 * work on those cached renderers, not on the GameObjects. Head, body and both arms are also
 * gathered into SpriteSkinColorList, so callers can handle those four as one group. The aid
 * container, shoot point and bullet are only passed through as GameObjects, and the sorting
 * setters never touch them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ResidentSkinBinder : MonoBehaviour
{
    /// <summary>
    /// 身体
    /// </summary>
    [SerializeField] private GameObject m_BodyGO;
    /// <summary>
    /// 头
    /// </summary>
    [SerializeField] private GameObject m_HeadGO;
    /// <summary>
    /// 右手
    /// </summary>
    [SerializeField] private GameObject m_RArmGO;
    /// <summary>
    /// 左手
    /// </summary>
    [SerializeField] private GameObject m_LArmGO;
    /// <summary>
    /// 右手的衣服
    /// </summary>
    [SerializeField] private GameObject m_RArmCoatGO;
    /// <summary>
    /// 左手的衣服
    /// </summary>
    [SerializeField] private GameObject m_LArmCoatGO;
    /// <summary>
    /// 衣服
    /// </summary>
    [SerializeField] private GameObject m_CoatGO;
    /// <summary>
    /// 嘴巴
    /// </summary>
    [SerializeField] private GameObject m_MouthGO;
    /// <summary>
    /// 眼睛
    /// </summary>
    [SerializeField] private GameObject m_EyesGO;
    /// <summary>
    /// 眉毛
    /// </summary>
    [SerializeField] private GameObject m_BrowGO;
    /// <summary>
    /// 头饰
    /// </summary>
    [SerializeField] private GameObject m_HeadWearGO;
    /// <summary>
    /// 头发(前)
    /// </summary>
    [SerializeField] private GameObject m_HairFrontGO;
    /// <summary>
    /// 头发(后)
    /// </summary>
    [SerializeField] private GameObject m_HairBackGO;
    /// <summary>
    /// 武器(右手)
    /// </summary>
    [SerializeField] private GameObject m_RWeaponGO;
    /// <summary>
    /// 武器(左手)
    /// </summary>
    [SerializeField] private GameObject m_LWeaponGO;
    /// <summary>
    /// 背包
    /// </summary>
    [SerializeField] private GameObject m_BoxGO;
    /// <summary>
    /// 能量容器
    /// </summary>
    [SerializeField] private GameObject m_AidContainer;

    /// <summary>
    /// The same pair of shooting objects that MonsterSkinBinder holds; no renderer is cached for
    /// them.
    /// </summary>
    [SerializeField] private GameObject m_ShootPointGo;
    [SerializeField] private GameObject m_BulletGo;

    /// <summary>
    /// Filled once in Awake from the part objects above; null until then.
    /// </summary>
    private SpriteRenderer m_Body;
    private SpriteRenderer m_Head;
    private SpriteRenderer m_RArm;
    private SpriteRenderer m_LArm;
    private SpriteRenderer m_RArmCoat;
    private SpriteRenderer m_LArmCoat;
    private SpriteRenderer m_Coat;
    private SpriteRenderer m_Mouth;
    private SpriteRenderer m_Eyes;
    private SpriteRenderer m_Brow;
    private SpriteRenderer m_HeadWear;
    private SpriteRenderer m_HairFront;
    private SpriteRenderer m_HairBack;
    private SpriteRenderer m_RWeapon;
    private SpriteRenderer m_LWeapon;
    private SpriteRenderer m_Box;
    /// <summary>
    /// Created along with the binder, so it exists before Awake; Awake adds four entries.
    /// </summary>
    private List<SpriteRenderer> m_SpriteSkinColorList = new List<SpriteRenderer>();

    /// <summary>
    /// Every part object must be assigned in the inspector. Otherwise GetComponent on a missing one
    /// throws, and the parts after it stay uncached. A part without a SpriteRenderer leaves its
    /// field null, which later makes the sorting setters throw.
    /// </summary>
    public void Awake()
    {
        m_Body = m_BodyGO.GetComponent<SpriteRenderer>();
        m_Head = m_HeadGO.GetComponent<SpriteRenderer>();
        m_RArm = m_RArmGO.GetComponent<SpriteRenderer>();
        m_LArm = m_LArmGO.GetComponent<SpriteRenderer>();
        m_RArmCoat = m_RArmCoatGO.GetComponent<SpriteRenderer>();
        m_LArmCoat = m_LArmCoatGO.GetComponent<SpriteRenderer>();
        m_Coat = m_CoatGO.GetComponent<SpriteRenderer>();
        m_Mouth = m_MouthGO.GetComponent<SpriteRenderer>();
        m_Eyes = m_EyesGO.GetComponent<SpriteRenderer>();
        m_Brow = m_BrowGO.GetComponent<SpriteRenderer>();
        m_HeadWear = m_HeadWearGO.GetComponent<SpriteRenderer>();
        m_HairFront = m_HairFrontGO.GetComponent<SpriteRenderer>();
        m_HairBack = m_HairBackGO.GetComponent<SpriteRenderer>();
        m_RWeapon = m_RWeaponGO.GetComponent<SpriteRenderer>();
        m_LWeapon = m_LWeaponGO.GetComponent<SpriteRenderer>();
        m_Box = m_BoxGO.GetComponent<SpriteRenderer>();

        // The list order is head, body, right arm, left arm. No coat, face, hair or weapon
        // renderers are included.
        m_SpriteSkinColorList.Add(m_Head);
        m_SpriteSkinColorList.Add(m_Body);
        m_SpriteSkinColorList.Add(m_RArm);
        m_SpriteSkinColorList.Add(m_LArm);
    }
    /// <summary>
    /// The getters return the cached renderers, so they give null before Awake has run.
    /// </summary>
    public SpriteRenderer Body
    {
        get { return m_Body; }
    }
    public SpriteRenderer Head
    {
        get { return m_Head; }
    }
    public SpriteRenderer RArm
    {
        get { return m_RArm; }
    }
    public SpriteRenderer RArmMeshRender
    {
        get { return m_LArm; }
    }
    public SpriteRenderer RArmCoat
    {
        get { return m_RArmCoat; }
    }
    public SpriteRenderer LArmCoat
    {
        get { return m_LArmCoat; }
    }
    public SpriteRenderer Coat
    {
        get { return m_Coat; }
    }
    public SpriteRenderer Mouth
    {
        get { return m_Mouth; }
    }
    public SpriteRenderer Eyes
    {
        get { return m_Eyes; }
    }
    public SpriteRenderer Brow
    {
        get { return m_Brow; }
    }
    public SpriteRenderer HeadWear
    {
        get { return m_HeadWear; }
    }
    public SpriteRenderer HairFront
    {
        get { return m_HairFront; }
    }
    public SpriteRenderer HairBack
    {
        get { return m_HairBack; }
    }
    public SpriteRenderer RWeapon
    {
        get { return m_RWeapon; }
    }
    public SpriteRenderer LWeapon
    {
        get { return m_LWeapon; }
    }
    public SpriteRenderer Box
    {
        get { return m_Box; }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers affect this binder.
    /// </summary>
    public List<SpriteRenderer> SpriteSkinColorList
    {
        get { return m_SpriteSkinColorList; }
    }

    /// <summary>
    /// Returned as a GameObject because no renderer is looked up for it.
    /// </summary>
    public GameObject AidContainer
    {
        get { return m_AidContainer; }
    }

    /// <summary>
    /// Read straight from the serialized field, so it is null unless assigned in the inspector.
    /// </summary>
    public GameObject ShootPoint
    {
        get { return m_ShootPointGo; }
    }

    /// <summary>
    /// Like ShootPoint, read straight from the serialized field rather than cached in Awake.
    /// </summary>
    public GameObject Bullet
    {
        get { return m_BulletGo; }
    }

    /// <summary>
    /// Puts all sixteen cached renderers on one sorting layer. The order inside that layer is set
    /// separately by SetSortingOrder.
    /// </summary>
    public void SetSortLayerName(string layerName)
    {
        m_Body.sortingLayerName = layerName;
        m_Head.sortingLayerName = layerName;
        m_RArm.sortingLayerName = layerName;
        m_LArm.sortingLayerName = layerName;
        m_RArmCoat.sortingLayerName = layerName;
        m_LArmCoat.sortingLayerName = layerName;
        m_Coat.sortingLayerName = layerName;
        m_Mouth.sortingLayerName = layerName;
        m_Eyes.sortingLayerName = layerName;
        m_Brow.sortingLayerName = layerName;
        m_HeadWear.sortingLayerName = layerName;
        m_HairFront.sortingLayerName = layerName;
        m_HairBack.sortingLayerName = layerName;
        m_RWeapon.sortingLayerName = layerName;
        m_LWeapon.sortingLayerName = layerName;
        m_Box.sortingLayerName = layerName;
    }

    /// <summary>
    /// Gives all sixteen renderers the same order, which places the whole skin against other
    /// sprites rather than setting an order between its parts.
    /// </summary>
    public void SetSortingOrder(int layer)
    {
        m_Body.sortingOrder = layer;
        m_Head.sortingOrder = layer;
        m_RArm.sortingOrder = layer;
        m_LArm.sortingOrder = layer;
        m_RArmCoat.sortingOrder = layer;
        m_LArmCoat.sortingOrder = layer;
        m_Coat.sortingOrder = layer;
        m_Mouth.sortingOrder = layer;
        m_Eyes.sortingOrder = layer;
        m_Brow.sortingOrder = layer;
        m_HeadWear.sortingOrder = layer;
        m_HairFront.sortingOrder = layer;
        m_HairBack.sortingOrder = layer;
        m_RWeapon.sortingOrder = layer;
        m_LWeapon.sortingOrder = layer;
        m_Box.sortingOrder = layer;
    }
}
