/*
 * Drives the tutorial overlay from the current step in GuideModel, read on Open and again on every
 * model Update event. UpdateHandler picks one of four modes for the step's content, in priority
 * order. An unfinished story shows a dialogue box. A SelectFunc points a finger at a target
 * element. A DoFunc runs an expression with the panel hidden. Otherwise the panel goes idle. Story
 * lines are typed out by registering with UpdateManager, where OnUpdate reveals one character per
 * TimePerWord seconds, and clicks either complete the line or advance it. The lock flags reach
 * CameraManager through ICameraLockHandler from Open until Close.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Task;

public class GuidePanel : Panel, ICameraLockHandler, IForceUpdate, IMonoHandler
{
    /// <summary>
    /// m_Animator sits on the panel root and plays the Reset, finger and story clips, while
    /// m_RobotAnimator only has its IsTalking bool toggled.
    /// </summary>
    private Animator m_Animator;
    private Animator m_RobotAnimator;
    private GameObject m_FingerRoot;
    private GameObject m_Finger;
    private GameObject m_GuildStoryRoot;
    private GameObject m_GuildStoryClickArea;
    private Text m_NameText;
    private Text m_TalkText;

    /// <summary>
    /// m_CurLo is null when no step is active, and m_CurTalkLo is the story line currently
    /// displayed, kept across updates so an unchanged story is not restarted.
    /// </summary>
    private GuideConfigLO m_CurLo;
    private StoryTalksLO m_CurTalkLo;
    /// <summary>
    /// The two lock flags are only reported through IsLockCamera and IsLockClick, which also
    /// require m_Visible.
    /// </summary>
    private bool m_Visible = false;
    private bool m_IsLockCamera = false;
    private bool m_IsLockClick = false;
    /// <summary>
    /// Seconds since the current line started typing; OnUpdate converts it into a character count.
    /// </summary>
    private float m_TimeCount = 0;

    private const string AniaReset = "Reset";
    private const string AniaFinger = "FingerAnia";
    private const string AniaStory = "StoryAnia";
    private const string TalkingState = "IsTalking";
    /// <summary>
    /// 20 characters per second, so after 0.5 s the first 10 characters are shown.
    /// </summary>
    private const float TimePerWord = 0.05f;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_FingerRoot = opLogicBase.GetGameObject("GuideElm");
        m_Finger = opLogicBase.GetGameObject("GuideFinger");
        m_GuildStoryRoot = opLogicBase.GetGameObject("GuildStory");
        m_GuildStoryClickArea = opLogicBase.GetGameObject("GuildStoryClickArea");
        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_TalkText = opLogicBase.GetComponent<Text>("ContentText");

        m_Animator = DisplayObject.GetComponent<Animator>();
        m_RobotAnimator = opLogicBase.GetComponent<Animator>("RobotSkin");

        // Both roots start hidden; UpdateHandler decides which one to show.
        m_FingerRoot.SetActive(false);
        m_GuildStoryRoot.SetActive(false);
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        Singleton<CameraManager>.Instance.AddLockHandler(this);
        // Hides both roots before UpdateHandler syncs with the current step immediately instead of
        // waiting for the next Update event.
        Visible = false;
        UpdateHandler(null);
    }

    public override void Close(bool isDestroy)
    {
		Singleton<UpdateManager>.Instance.Resume();
		Singleton<CameraManager>.Instance.RemoveLockHandler(this);
        base.Close(isDestroy);
    }

    private void PlayAnimation(Animator animator,string name)
    {
        // Playing Reset and evaluating it with Update(0) applies the reset pose this frame, so the
        // requested clip starts from that pose.
        animator.Play(AniaReset);
        animator.Update(0);
        animator.Play(name);
    }

    private void PlayTalkingState(Animator animator, bool state)
    {
        animator.SetBool(TalkingState, state);
    }

    private void UpdateHandler(IEventListener<GuideModelEventType> target, object args = null)
    {
        GuideConfigLO lo = Model<GuideModel, GuideModelEventType>.Instance.CurLo;
        m_CurLo = lo;
        if (m_CurLo == null)
        {
            Visible = false;
            m_IsLockCamera = false;
            m_IsLockClick = false;
            return;
        }

        GuideContentLO contentLo = GuideContentLO.Get(lo.Content);
        // Example: a content whose Story is already finished and whose SelectFunc is set falls
        // through to the finger branch.
        if (contentLo.Story > 0 && (!Model<GuideModel, GuideModelEventType>.Instance.IsStoryFinished(contentLo.Story)))
        {
            // Visible = true activates both roots; PlayStory and PlayFingerGuide then deactivate
            // the root they do not use.
            Visible = true;
            m_IsLockCamera = true;
            m_IsLockClick = true;
            PlayStory(contentLo);
        }
        else if (!string.IsNullOrEmpty(contentLo.SelectFunc))
        {
            Visible = true;
            m_IsLockCamera = false;
            m_IsLockClick = true;
            PlayFingerGuide(contentLo);
        }
        else if (!string.IsNullOrEmpty(contentLo.DoFunc))
        {
            // The flags are set true here, but because the panel is hidden IsLockCamera and
            // IsLockClick still return false.
            Visible = false;
            m_IsLockCamera = true;
            m_IsLockClick = true;
            Singleton<ExpressionManager>.Instance.Run(contentLo.DoFunc);
        }
        else
        {
            Visible = false;
            m_IsLockCamera = false;
            m_IsLockClick = false;
        }
    }

    private void PlayStory(GuideContentLO contentLo)
    {
        m_FingerRoot.SetActive(false);
        m_GuildStoryRoot.SetActive(true);

        // 如果故事没改变,则忽略
        if (m_CurTalkLo != null && m_CurTalkLo.id == contentLo.Story)
        {
            return;
        }

        // A new story resets the story animation and starts typing its first line.
        m_CurTalkLo = StoryTalksLO.Get(contentLo.Story);
        PlayAnimation(m_Animator,AniaStory);
        PlayNextStoryTalk(false);
    }

    private void PlayFingerGuide(GuideContentLO contentLo)
    {
        // Returns before touching the roots, so both stay as Visible just set them.
        if (contentLo.TargetType == GuideTargetType.None)
        {
            return;
        }

        m_GuildStoryRoot.SetActive(false);

        // The model resolves the SelectFunc string to a scene object. If it is missing or
        // inactive, only the finger is hidden, and Visible and the click lock remain in force.
        GameObject go = Model<GuideModel, GuideModelEventType>.Instance.GetElmFromCondition(contentLo.SelectFunc);
        if (go == null || (!go.gameObject.activeSelf))
        {
            m_FingerRoot.SetActive(false);
            Singleton<LogMgr>.Instance.LogWarning("找不到指引对象：", contentLo.SelectFunc);
            return;
        }
        m_FingerRoot.SetActive(true);

        Vector3 pos = Vector3.zero;
        Vector3 localPos = Vector3.zero;
        Vector3 offset = new Vector3(contentLo.OffsetX, contentLo.OffsetY);

        // UI targets are projected with the UI camera and world targets with the game camera; any
        // other type keeps pos at zero before the canvas mapping.
        if (contentLo.TargetType == GuideTargetType.UI)
        {
            pos = Singleton<UIManager>.Instance.Camera.WorldToScreenPoint(go.transform.position);
        }
        else if (contentLo.TargetType == GuideTargetType.World)
        {
            pos = Singleton<CameraManager>.Instance.Camera.WorldToScreenPoint(go.transform.position);
        }
        pos = Singleton<UIManager>.Instance.GetCanvasFitPosition(pos);
        // The configured offset is added in canvas space and z is flattened to 0.
        localPos = new Vector3(pos.x + offset.x, pos.y + offset.y, 0f);

        m_FingerRoot.transform.localPosition = localPos;
        UpdateFinger(localPos);

        PlayAnimation(m_Animator, AniaFinger);
    }

    private void UpdateFinger(Vector3 pos)
    {
        // The thresholds are the right 10% and lower 30% of the screen. Example: on 1920x1080, w =
        // 1728 and h = 324, so a position of (1800, 200) takes the first branch.
        float w = Screen.width * 0.9f;
        float h = Screen.height * 0.3f;

        // 右上角
        if (pos.x > w && pos.y < h)
        {
            // A negative x scale mirrors the finger horizontally before it is rotated.
            m_Finger.transform.localScale = new Vector3(-1f, 1f, 1f);
            m_Finger.transform.eulerAngles = new Vector3(0f, 0f, -120f);
        }
        // 右
        else if (pos.x > w)
        {
            m_Finger.transform.localScale = new Vector3(-1f, 1f, 1f);
            m_Finger.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        // 下
        else if (pos.y < h)
        {
            m_Finger.transform.localScale = new Vector3(1f, 1f, 1f);
            m_Finger.transform.eulerAngles = new Vector3(0f, 0f, 120f);
        }
        // 正常
        else
        {
            m_Finger.transform.localScale = new Vector3(1f, 1f, 1f);
            m_Finger.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// The setter always toggles both roots together.
    /// </summary>
    private bool Visible
    {
        get
        {
            return m_Visible;
        }
        set
        {
            m_Visible = value;
            m_FingerRoot.SetActive(m_Visible);
            m_GuildStoryRoot.SetActive(m_Visible);
        }
    }

    protected override void AddEvent()
    {
        // Assigning onClick replaces any earlier click handler on the area rather than adding
        // another one.
        Model<GuideModel, GuideModelEventType>.Instance.AddEventListener(GuideModelEventType.Update, UpdateHandler);
        UIEventListener.Get(m_GuildStoryClickArea).onClick = StoryAreaClickHandler;
	}

    protected override void RemoveEvent()
    {
        base.RemoveEvent();
        Model<GuideModel, GuideModelEventType>.Instance.RemoveEventListener(GuideModelEventType.Update, UpdateHandler);
        UIEventListener.Get(m_GuildStoryClickArea).onClick = null;
    }

    /// <summary>
    /// With isNext false the current line is retyped from the start; with true the story advances
    /// to the line's Next id.
    /// </summary>
    private void PlayNextStoryTalk(bool isNext)
    {
        if (isNext)
        {
            // A line whose Next is its own id would repeat forever, so the error is logged and the
            // line stays on screen.
            if (m_CurTalkLo.Next==m_CurTalkLo.id)
            {
                Singleton<LogMgr>.Instance.LogError("发现死循环的调用!");
                return;
            }
            // 如果还有下一句
            if (m_CurTalkLo.Next > 0)
            {
                // Each line id is marked finished as it is left, then the timer is reset so the
                // new line types from its first character.
                Model<GuideModel, GuideModelEventType>.Instance.SetStoryFinished(m_CurTalkLo.id);
                m_CurTalkLo = StoryTalksLO.Get(m_CurTalkLo.Next);
                m_TimeCount = 0;
                ShowTalkContent(0);
                PlayTalkingState(m_RobotAnimator,true);
				Singleton<UpdateManager>.Instance.AddHandler(this);
			}
            // 结束了
            else
            {
                // On the last line the step is cleared, the panel is hidden and unlocked, and the
                // text is emptied. The handler is removed explicitly because ShowTalkContent(0)
                // only unregisters when the content is empty.
                m_TimeCount = 0;
                m_CurLo = null;
                Visible = false;
                m_IsLockCamera = false;
                m_IsLockClick = false;
                Model<GuideModel, GuideModelEventType>.Instance.SetStoryFinished(m_CurTalkLo.id);
                ShowTalkContent(0);
				Singleton<UpdateManager>.Instance.RemoveHandler(this);
				return;
            }
        }
        else
        {
            ShowTalkContent(0);
            PlayTalkingState(m_RobotAnimator, true);
            Singleton<UpdateManager>.Instance.AddHandler(this);
        }

        // Skipped by the ending branch, which returns before the speaker name is updated.
        m_NameText.text = m_CurTalkLo.Name;
    }

    public void OnUpdate(float deltaTime)
    {
        m_TimeCount += deltaTime;
        // Example: m_TimeCount = 0.12 gives floor(2.4) = 2 characters; ShowTalkContent clamps any
        // overshoot.
        ShowTalkContent(Mathf.FloorToInt(m_TimeCount / TimePerWord));
    }

    private void ShowTalkContent(int len)
    {
        // Clamping keeps Substring in range, so len may be any int.
        len = Mathf.Clamp(len, 0, m_CurTalkLo.Content.Length);

        m_TalkText.text = m_CurTalkLo.Content.Substring(0, len);

        // 播放完了则停止更新
        if (IsTalkFinished())
        {
            // Empty content counts as finished even at length 0, so it unregisters at once.
            PlayTalkingState(m_RobotAnimator, false);
            Singleton<UpdateManager>.Instance.RemoveHandler(this);
        }
    }

    private bool IsTalkFinished()
    {
        // Returns false when no line is loaded.
        if (m_CurTalkLo != null && m_TalkText.text.Length >= m_CurTalkLo.Content.Length)
        {
            return true;
        }
        return false;
    }
    private int GetTalkLen()
    {
        if (m_CurTalkLo != null)
        {
            return m_CurTalkLo.Content.Length;
        }
        return 0;
    }

    private void StoryAreaClickHandler(PointerEventData pData)
    {
        // The first click on a line still typing shows it whole; the next click advances.
        if (!IsTalkFinished())
        {
            ShowTalkContent(GetTalkLen());
            return;
        }
        PlayNextStoryTalk(true);
    }

    /// <summary>
    /// Both properties stay false while the panel is hidden, whatever the flags hold.
    /// </summary>
    public bool IsLockCamera
    {
        get
        {
            return m_Visible && m_IsLockCamera;
        }
    }

    public bool IsLockClick
    {
        get
        {
            return m_Visible && m_IsLockClick;
        }
    }
}
