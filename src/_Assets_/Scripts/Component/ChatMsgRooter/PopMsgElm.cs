/*
 * Runs one pop-up message entry in two stages. InitLayout sets the text, parks the object far
 * off-screen and defers a call through TimerHeap. That deferred call hands the element to the
 * ready handler, which can, for example, read Height and choose a position. Play then runs a
 * DOTween sequence that slides the message up while fading it in, holds it, fades it out and
 * reports completion. RootMoveTo moves the whole entry on its own tween, and Reset returns the
 * entry to a hidden, idle state with both tweens killed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopMsgElm : SubPanel
{
    // 自动下滚距离
    private const float MoveDistance = -80f;
    // 渐变速率
    private const float FadeDuration = 0.4f;
    // 停留延时
    private const float DelayTime = 1.5f;
    private RectTransform m_RootRect;
    private Image m_BgImage;
    private Text m_Text;
    private uint m_TimerId;
    private Sequence m_SelfSequence;
    private Tween m_RootTweener;
    private Color m_InitBgColor;
    private Color m_InitTextColor;
    private Color m_FinalBgColor;
    private Color m_FinalTextColor;
    private System.Action<PopMsgElm> m_ReadyHandler;
    private System.Action<PopMsgElm> m_CompleteHandler;


    protected override void Init()
    {
        base.Init();
        this.m_RootRect = this.opLogicBase.GetComponent<RectTransform>("MsgInfo");
        this.m_BgImage = this.opLogicBase.GetComponent<Image>("Rect");
        this.m_Text = this.opLogicBase.GetComponent<Text>("Text");
        // The colours set in the scene are the final visible colours. The start colours are the
        // same with alpha 0, so fading never changes hue.
        this.m_FinalBgColor = this.m_BgImage.color;
        this.m_FinalTextColor = this.m_Text.color;
        this.m_InitBgColor = new Color(m_FinalBgColor.r, m_FinalBgColor.g, m_FinalBgColor.b, 0);
        this.m_InitTextColor = new Color(m_FinalTextColor.r, m_FinalTextColor.g, m_FinalTextColor.b, 0);
    }

    public void InitLayout(string info, System.Action<PopMsgElm> readyHandler)
    {
        this.m_Text.text = info;
        this.m_ReadyHandler = readyHandler;
        this.DisplayObject.SetActive(true);
        // Parked at (-9999, -9999) so the entry is active but out of view until Play places it.
        this.DisplayObject.transform.localPosition = new Vector3(-9999,-9999);
        this.m_RootRect.localPosition = Vector3.zero;
        // Any earlier pending ready call is cancelled, so only the latest InitLayout reaches a
        // ready handler.
        ClearTimer();
        this.m_TimerId = Singleton<TimerHeap>.Instance.CallLater(this.InitHandler);
    }

    private void InitHandler()
    {
        this.m_TimerId = 0;
        if (this.m_ReadyHandler != null)
        {
            System.Action<PopMsgElm> handler = this.m_ReadyHandler;
            // Cleared before the call so a handler that calls InitLayout again keeps its new ready
            // handler.
            this.m_ReadyHandler = null;
            handler(this);
        }
    }

    public void Play(Vector3 startPosition, System.Action<PopMsgElm> completeHandler)
    {
        this.m_CompleteHandler = completeHandler;
        this.m_BgImage.color = this.m_InitBgColor;
        this.m_Text.color = this.m_InitTextColor;
        this.DisplayObject.transform.localPosition = startPosition;
        this.m_RootRect.localPosition = new Vector3(0, MoveDistance, 0);
        if (this.m_SelfSequence != null)
        {
            this.m_SelfSequence.Kill();
            this.m_SelfSequence = null;
        }
        this.m_SelfSequence = DOTween.Sequence();
        this.m_SelfSequence.Append(this.m_RootRect.DOLocalMoveY(0, FadeDuration).SetEase(Ease.OutCirc));
        this.m_SelfSequence.Join(this.m_BgImage.DOColor(this.m_FinalBgColor, FadeDuration).SetEase(Ease.OutCirc));
        this.m_SelfSequence.Join(this.m_Text.DOColor(this.m_FinalTextColor, FadeDuration).SetEase(Ease.OutCirc));

        // Timeline: 0.4 s rising from -80 to 0 while fading in, a 1.5 s hold, then a 0.4 s fade
        // out, so completion arrives about 2.3 s after Play.
        this.m_SelfSequence.AppendInterval(DelayTime);
        this.m_SelfSequence.Append(this.m_BgImage.DOColor(this.m_InitBgColor, FadeDuration).SetEase(Ease.OutCirc));
        this.m_SelfSequence.Join(this.m_Text.DOColor(this.m_InitTextColor, FadeDuration).SetEase(Ease.OutCirc));

        this.m_SelfSequence.AppendCallback(this.PlayDoneHandler);
        this.m_SelfSequence.Play();
    }

    private void PlayDoneHandler()
    {
        this.m_SelfSequence = null;
        System.Action<PopMsgElm> handler = this.m_CompleteHandler;
        this.m_CompleteHandler = null;
        if(handler!=null)
        {
            handler(this);
        }
    }

    public void RootMoveTo(Vector3 toPosition)
    {
        if (this.m_RootTweener != null)
        {
            // The previous move is killed so a new target starts from the current position instead
            // of two tweens driving the same transform.
            this.m_RootTweener.Kill();
            this.m_RootTweener = null;
        }
        this.m_RootTweener = this.DisplayObject.transform.DOLocalMove(toPosition, FadeDuration).SetEase(Ease.OutCirc);
        this.m_RootTweener.PlayForward();
    }

    private void ClearTimer()
    {
        // A timer id of 0 means none is pending; both InitHandler and this method reset it to 0.
        if(this.m_TimerId>0)
        {
            Singleton<TimerHeap>.Instance.RemoveTimer(this.m_TimerId);
            this.m_TimerId = 0;
        }
    }

    public float Height
    {
        get { return this.m_RootRect.sizeDelta.y; }
    }

    public void Reset()
    {
        this.DisplayObject.SetActive(false);
        this.DisplayObject.transform.localPosition = new Vector3(-9999, -9999);
        this.m_RootRect.localPosition = Vector3.zero;
        this.m_ReadyHandler = null;
        this.m_CompleteHandler = null;
        // Killing the sequence also stops its final callback, so a reset entry does not report
        // completion later.
        if (this.m_SelfSequence != null)
        {
            this.m_SelfSequence.Kill();
            this.m_SelfSequence = null;
        }
        if(this.m_RootTweener!=null)
        {
            m_RootTweener.Kill();
            m_RootTweener = null;
        }
    }
}
