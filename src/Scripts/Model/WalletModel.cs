/*
 * Holds the player's gold, gems, research and used aid count, loading them from the user cache or
 * from the initial gold and research settings. Setting gold clamps it at zero, sends an update
 * event and, while aid remains, refills empty gold with a configured amount and shows an alert.
 * Aid settings are read on every init, while the used aid count is saved with the wallet.
 */
using Common;
using Language;
using UnityEngine;

public class WalletVo : BaseVo
{
    public int Gold;
    public int Gem;
    public int Research;
    public int AidCount;
}

public class WalletModel : Model<WalletModel, WalletModelEvent>
{
    WalletVo m_ModelVo;
    int m_AidLimit;
    int m_AidGold;
    string m_AidDesc;
    public override string ModelName
    {
        get
        {
            // Used as the cache key, so a different string would not find data saved under this
            // one.
            return "WalletdModel";
        }
    }

    public override void InitModelCacheData()
    {
        m_ModelVo = Singleton<UserCacheMananger>.Instance.GetCacheStore<WalletVo>(ModelName, null);
        if(m_ModelVo == null)
        {
            m_ModelVo = new WalletVo();
            var g = GameSettingLO.Get("User_InitGold");
            m_ModelVo.Gold = int.Parse(g.Content);
            var r = GameSettingLO.Get("User_InitResearch");
            m_ModelVo.Research = int.Parse(r.Content);
        }
        InitAidInfo();
    }

    void InitAidInfo()
    {
        var aidCount = GameSettingLO.Get("User_AidCount");
        var aidGold = GameSettingLO.Get("User_AidGold");
        var assistText = GameSettingLO.Get("User_AidDesc");
        m_AidLimit = int.Parse(aidCount.Content);
        m_AidGold = int.Parse(aidGold.Content);
        var lo = LanguageConfigLO.Get(assistText.Content);
        m_AidDesc = lo != null ? lo.Chinese : "却少描述";
        // For example, with an aid amount of 500, "%value" in the text becomes "500".
        m_AidDesc = m_AidDesc.Replace("%value", m_AidGold.ToString());
    }

    public override void SaveCacheData()
    {
        Singleton<UserCacheMananger>.Instance.SaveCache(ModelName, null, m_ModelVo);
    }

    /// <summary>
    /// Assigning through the Gold setter runs CheckAid again; with a positive aid amount, gold is
    /// then above zero and the nested check does nothing.
    /// </summary>
    void CheckAid()
    {
        if(m_ModelVo.Gold <= 0 && m_ModelVo.AidCount < m_AidLimit)
        {
            Gold += m_AidGold;
            AlertPanel.Alert(AlertPanelType.Alert, m_AidDesc);
            m_ModelVo.AidCount += 1;
        }
    }

	public int Gold
	{ 
		get
		{
			return m_ModelVo.Gold;
		}
		set
        {
            m_ModelVo.Gold = Mathf.Clamp(value, 0, int.MaxValue);
            DispatchEvent(WalletModelEvent.GoldUpdate, null);
            CheckAid();
        }
	}

	public int Gem
	{ 
		get
		{
			return m_ModelVo.Gem;
		}
		// Unlike Gold, gems and research are stored without clamping or an aid check.
		set
		{
            m_ModelVo.Gem = value;
            DispatchEvent(WalletModelEvent.GemUpdate, null);
		}
	}

    public int Research
    {
        get
        {
            return m_ModelVo.Research;
        }
        set
        {
            m_ModelVo.Research = value;
            DispatchEvent(WalletModelEvent.ResearchUpdate, null);
        }
    }

    public override void ClearCacheData()
    {
        m_ModelVo = null;
        base.ClearCacheData();
    }
}
