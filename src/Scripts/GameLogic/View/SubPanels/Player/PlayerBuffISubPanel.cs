/*
 * A buff icon whose slider drains as the buff's time runs out, with the buff's description as a
 * text tooltip. Open looks up the buff config by id for the sprite and description, then registers
 * for per-frame updates. Hide unregisters it.
 */
using DG.Tweening;
using Player;
using UnityEngine;
using UnityEngine.UI;

public class PlayerBuffISubPanel : SubPanel, IUpdate
{
	public PlayerBuffVo Vo { get { return m_Vo; } }

	PlayerBuffVo m_Vo;
	float m_EndTime;
    Image m_BgImage;
    Image m_FillImage;
    Slider m_Slider;
    TooltipBinder m_Tooltip;

	protected override void Init()
	{
		base.Init();
        m_BgImage = opLogicBase.GetComponent<Image>("BgImage");
        m_FillImage = opLogicBase.GetComponent<Image>("FillImage");
        m_Slider = opLogicBase.GetComponent<Slider>("Slider");
        m_Tooltip = DisplayObject.GetComponent<TooltipBinder>();
    }

	public override void Open(params object[] arg)
	{
		m_Vo = (PlayerBuffVo)arg[0];
        Player.PlayerBuffConfigLO configLo = Player.PlayerBuffConfigLO.Get(m_Vo.Id);
        m_BgImage.sprite = Singleton<GameResMgr>.Instance.GetSprite(configLo.Texture, TextureSubFolderName.PushRewards);
        m_FillImage.sprite = m_BgImage.sprite;
        m_Tooltip.Type = TooltipType.Text;
        m_Tooltip.Tooltip = configLo.Desc;
        Singleton<UpdateManager>.Instance.AddHandler(this);
		base.Open(arg);
	}

	public void OnUpdate(float deltaTime)
	{
		float totalTime = m_Vo.EndTime - m_Vo.StartTime;
		// Remaining fraction of the buff's span. For example, start 100, end 160 and now 145 give
		// 15/60 = 0.25. The result is clamped to 0..1, so a buff past its end shows 0.
		float fillPercent = Mathf.Clamp((m_Vo.EndTime - Singleton<TimerHeap>.Instance.Timestamp) / totalTime, 0, 1);
        m_Slider.value = fillPercent;
	}

	public override void Hide()
	{
		Singleton<UpdateManager>.Instance.RemoveHandler(this);
		base.Hide();
	}
}
