using UnityEngine;

/// <summary>
/// 风险者头部SKIN绑定器
/// </summary>
[System.Serializable]
public class RiskerHeadSkinBinder:MonoBehaviour
{
    /// <summary>
    /// 头GO
    /// </summary>
    [SerializeField]
    private GameObject m_HeadGO;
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
    /// 头
    /// </summary>
    private SpriteRenderer m_Head;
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
    /// Every serialized head GameObject must be assigned and carry a SpriteRenderer. Otherwise the
    /// matching property returns null.
    /// </summary>
    public void Awake()
    {
        //初始化
        m_Head = m_HeadGO.GetComponent<SpriteRenderer>();
        m_Mouth = m_MouthGO.GetComponent<SpriteRenderer>();
        m_Eyes = m_EyesGO.GetComponent<SpriteRenderer>();
        m_Brow = m_BrowGO.GetComponent<SpriteRenderer>();
        m_Headwear = m_HeadwearGO.GetComponent<SpriteRenderer>();
        m_HairFront = m_HairFrontGO.GetComponent<SpriteRenderer>();
        m_HairBack = m_HairBackGO.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// 头
    /// </summary>
    public SpriteRenderer Head
    {
        // These properties return null until Awake has run.
        get { return m_Head; }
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
}
