/*
 * While shown, registers with UpdateManager and displays the time left today from UserModel as a
 * countdown. The text is rewritten only when the whole-second value changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImmigrantCoolTimeSubPanel : SubPanel, IUpdate, IMonoHandler
{
    private Text m_CoolTimeText;

    protected override void Init()
    {
        base.Init();
        m_CoolTimeText = opLogicBase.GetComponent<Text>("CountDownText");
    }

    /// <summary>
    /// Starting at -1 ensures the first OnUpdate, which Show calls directly, always writes the
    /// text.
    /// </summary>
    int m_LogTime = -1;
    public void OnUpdate(float deltaTime)
    {
        int curSecond = Mathf.FloorToInt(Model<UserModel, UserModelEventType>.Instance.GetTodayLeftTime());
        if (m_LogTime.Equals(curSecond))
        {
            return;
        }
        m_LogTime = curSecond;
        m_CoolTimeText.text = ("剩余" + TimeUtils.ConvertSecondToHms(m_LogTime));
    }

    public override void Show()
    {
        base.Show();
        Singleton<UpdateManager>.Instance.AddHandler(this);
        OnUpdate(0);
    }

    public override void Hide()
    {
        Singleton<UpdateManager>.Instance.RemoveHandler(this);
        base.Hide();
    }
}
