/*
 * Moves m_MoveGo from this object's position to the point clicked with the left mouse button,
 * following a quadratic Bezier curve that bows to one side of the straight line. Update sets up
 * the curve on the mouse release and then steps it each frame while m_IsMove is set. Throw is a
 * second way to move m_MoveGo: it runs a DOTween sequence held in m_Sequence, and that sequence is
 * killed before a new one starts and again when it completes.
 */
using DG.Tweening;
using UnityEngine;

public class TestParabola : MonoBehaviour
{
    public float m_Duration = 0.6f;
    public Camera m_Camera;
    public GameObject m_TargetGo;
    public GameObject m_MidGo;
    public GameObject m_MoveGo;
    /// <summary>
    /// Running tween from Throw; null when no tween is active.
    /// </summary>
    private Sequence m_Sequence;

    private bool m_IsMove;
    private float m_StartTime;
    private Vector3 m_StartP;
    private Vector3 m_EndP;
    private Vector3 m_MidP;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            m_StartP = transform.position;
            // The screen point has z 0, so the result lies on the camera's near plane; z is then
            // set to 0 to keep the target on the 2D plane.
            m_EndP = m_Camera.ScreenToWorldPoint(Input.mousePosition);
            m_EndP.z = 0;
            m_TargetGo.transform.position = m_EndP;
            m_MoveGo.transform.position = m_StartP;
            m_IsMove = true;
            m_StartTime = 0f;

            Vector3 moveVector = (m_EndP - m_StartP).normalized;
            var dis = (m_EndP - m_StartP).magnitude;
            // Base of the control point, 60% of the way along the straight line.
            Vector3 straightP = m_StartP + dis * 0.6f * moveVector;

            Vector3 directP = Vector3.zero;
            // When dx and dy share a sign the curve bows up-left, otherwise up-right. Example:
            // start (0,0) and end (4,3) give dis 5, moveVector (0.8,0.6) and straightP (2.4,1.8).
            // The offset is (-0.5,0.5)·2.5, so m_MidP is (1.15,3.05).
            if ((moveVector.x > 0 && moveVector.y > 0) ||
                (moveVector.x < 0 && moveVector.y < 0))
            {
                directP = new Vector3(-0.5f, 0.5f);
            }
            else
            {
                directP = new Vector3(0.5f, 0.5f);
            }
            m_MidP = straightP + directP * dis * 0.5f;
        }

        if (m_IsMove)
        {
            // Motion stops once the mover is within 0.1 units of the target.
            if (Vector3.Distance(m_MoveGo.transform.position, m_EndP) <= 0.1f)
            {
                m_IsMove = false;
            }
            else
            {
                m_StartTime += Time.deltaTime;
                // t is the elapsed time divided by m_Duration, and the curve reaches m_EndP
                // exactly at t = 1.
                Vector3 p = Bezier(m_StartP, m_MidP, m_EndP, m_StartTime / m_Duration);
                m_MoveGo.transform.position = p;
            }
        }
    }
    /// <summary>
    /// Evaluates the curve by lerping twice and then lerping the two results. At t = 0.5 this gives
    /// 0.25·p0 + 0.5·p1 + 0.25·p2.
    /// </summary>
    Vector3 Bezier(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        Vector3 firstLerp = (1 - t) * p0 + t * p1;
        Vector3 secondLerp = (1 - t) * p1 + t * p2;
        return (1 - t) * firstLerp + t * secondLerp;
    }
    private void Throw(Vector3 targetP)
    {
        m_TargetGo.transform.position = targetP;
        Vector3 startP = transform.position;
        Vector3 moveVector = (targetP - startP).normalized;
        var dis = (targetP - startP).magnitude;
        // Here the control point sits at 70% of the line, not 60%, and it is only shown through
        // m_MidGo, because the tween below never uses it.
        Vector3 straightP = startP + dis * 0.7f * moveVector;

        Vector3 directP = Vector3.zero;
        if ((moveVector.x > 0 && moveVector.y > 0) ||
            (moveVector.x < 0 && moveVector.y < 0))
        {
            directP = new Vector3(-0.5f, 0.5f);
        }
        else
        {
            directP = new Vector3(0.5f, 0.5f);
        }
        LogMgr.Instance.Log(moveVector);

        var midP = straightP + directP * dis * 0.5f;
        m_MidGo.transform.position = midP;
        if (m_Sequence != null)
        {
            m_Sequence.Kill();
            m_Sequence = null;
        }
        m_MoveGo.transform.position = transform.position;
        m_Sequence = DOTween.Sequence();
        // Both tweens start together. Y finishes after 70% of the duration while X keeps going,
        // and that difference bends the path; onComplete fires once the longer X tween ends.
        m_Sequence.Join(m_MoveGo.transform.DOMoveX(targetP.x, m_Duration).SetEase(Ease.Linear));
        m_Sequence.Join(m_MoveGo.transform.DOMoveY(targetP.y, m_Duration * 0.7f).SetEase(Ease.Linear));
        m_Sequence.onComplete = PlayDoneHandler;
        m_Sequence.Play();
    }
    private void PlayDoneHandler()
    {
        if (m_Sequence != null)
        {
            m_Sequence.Kill();
            m_Sequence = null;
        }
    }
}
