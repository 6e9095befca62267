/*
 * Drives an orthographic isometric camera from one late-update pass. The pass first feeds
 * InputManager, then advances any scripted transition, easing position and orthographic size
 * toward targets and optionally tracking a followed object. Unless locked, it then applies
 * mouse-wheel zoom, mouse drag, one-finger drag and two-finger pinch. TransitionTo and StartFollow
 * set m_IsLock, so manual input waits until they finish, and registered lock handlers can veto
 * SetZoom and SetPosition. Init supplies the camera and registers for updates, so it must come
 * before any other use; Destroy unregisters.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : SingletonEventListener<CameraEventType, CameraManager>, IForceLateUpdate, IMonoHandler
{
    private Camera m_IsoCamera;
    /// <summary>
    /// Orthographic size limits; a smaller size zooms in.
    /// </summary>
    private float m_MinZoom = 1;
    private float m_MaxZoom = 6;

    private float m_DefaultSpeed = 6;
    private float m_MoveSpeed = 6;
    private float m_ZoomSpeed = 6;

    /// <summary>
    /// Targets that transitions ease toward; the target's z is always copied from the camera's z.
    /// </summary>
    private float m_ToZoom;
    /// <summary>
    /// Zoom saved by StartFollow and restored by StopFollow.
    /// </summary>
    private float m_RecoverZoom;
    private Vector3 m_ToPosition;
    private GameObject m_FollowTarget;
    private Vector2 m_FollowTargetOffset;

    private Rect m_RectLimit = new Rect(0, 0, 1280, 800);

    /// <summary>
    /// Set while a transition or follow runs; OnLateUpdate then skips all manual input.
    /// </summary>
    private bool m_IsLock;

#region 鼠标控制



    private Vector2 m_TouchStartPosition;
    private Vector3 m_TouchStartCameraPosition;
    /// <summary>
    /// True from a left press that did not start on UI until that button is released; it gates
    /// mouse dragging, touch handling and click forwarding.
    /// </summary>
    private bool m_IsMouseMove;
    /// <summary>
    /// Finger distance and zoom captured when the second finger touches down; later pinch frames
    /// scale from them.
    /// </summary>
    private float m_StartPinchDistance;
    private float m_TouchStartZoom;
#endregion
    private bool m_IsTransition;
    public bool IsTransition
    {
        get { return m_IsTransition; }
        set { m_IsTransition = value; }
    }

    public void Init(Camera camera, float minZoom, float maxZoom, float speed, Rect rectLimit)
    {
        m_IsoCamera = camera;
        m_MinZoom = minZoom;
        m_MaxZoom = maxZoom;

        m_DefaultSpeed = speed;

        RectLimit = rectLimit;

        // Targets start at the camera's current state.
        m_ToZoom = m_IsoCamera.orthographicSize;
        m_ToPosition = m_IsoCamera.transform.position;

        // InputManager is initialized here and updated from OnLateUpdate, so it gets updates only
        // after Init.
        InputManager.Instance.Init(InputType.Common);
        UpdateManager.Instance.AddHandler(this);
    }

    #region ICameraLockHandler
    private List<ICameraLockHandler> m_LockHandlers = new List<ICameraLockHandler>();

    public void AddLockHandler(ICameraLockHandler handler)
    {
        // Duplicate handlers are ignored.
        if (m_LockHandlers.IndexOf(handler) < 0)
            m_LockHandlers.Add(handler);
    }

    public void RemoveLockHandler(ICameraLockHandler handler)
    {
        if (m_LockHandlers.IndexOf(handler) >= 0)
            m_LockHandlers.Remove(handler);
    }

    /// <summary>
    /// True as soon as any registered handler locks the camera. Only SetZoom checks this, so
    /// panning stays possible.
    /// </summary>
    public bool IsLockCamera()
    {
        if (m_LockHandlers.Count > 0)
        {
            int len = m_LockHandlers.Count;
            for (int i = 0; i < len; i++)
            {
                if (m_LockHandlers[i].IsLockCamera)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checked by both SetZoom and SetPosition, so it blocks zoom and panning alike.
    /// </summary>
    public bool IsLockClick()
    {
        if (m_LockHandlers.Count > 0)
        {
            int len = m_LockHandlers.Count;
            for (int i = 0; i < len; i++)
            {
                if (m_LockHandlers[i].IsLockClick)
                    return true;
            }
        }

        return false;
    }

    #endregion

    public Rect RectLimit
    {
        get { return m_RectLimit; }
        set { m_RectLimit = value; }
    }

    public Camera Camera
    {
        get { return m_IsoCamera; }
    }

    public Vector3 Position
    {
        get { return m_IsoCamera.transform.position; }
    }

    public Vector3 LocalPosition2
    {
        get { return m_IsoCamera.transform.localPosition; }
    }
    public float Zoom
    {
        get { return m_IsoCamera.orthographicSize; }
    }

    public void OnLateUpdate(float deltaTime)
    {
        // The release ends a drag before the lock check below, so a release during a transition
        // still clears it.
        if (Input.GetMouseButtonUp(0))
        {
            m_IsMouseMove = false;
        }
        InputManager.Instance.OnUpdate(deltaTime);

        if (m_IsTransition)
        {
            if (m_FollowTarget != null)
            {
                m_ToPosition = new Vector3(m_FollowTarget.transform.position.x + m_FollowTargetOffset.x, m_FollowTarget.transform.position.y + m_FollowTargetOffset.y, Position.z);
            }

            // Each frame closes speed times frame time of the remaining gap. At 60 fps and speed 6
            // that is 0.1, which gives an easing curve; Lerp clamps the factor at 1, so a very
            // large speed snaps.
            var percentage = deltaTime * m_MoveSpeed;
            var zoomPercentage = deltaTime * m_ZoomSpeed;
            // Within 0.01 world units the position counts as reached.
            var isTransitionComplete = Vector3.Distance(Position, m_ToPosition) <= 0.01f;

            if (isTransitionComplete == false)
            {
                var pos = Vector3.Lerp(Position, m_ToPosition, percentage);

                m_IsoCamera.transform.position = pos;
            }

            var isZoomTransitionComplete = Mathf.Abs(m_ToZoom - Zoom) <= 0.01f;

            if (isZoomTransitionComplete == false)
            {
                var zoom = Mathf.Lerp(Zoom, m_ToZoom, zoomPercentage);

                m_IsoCamera.orthographicSize = zoom;
            }
            // A follow never completes here; it lasts until StopFollow. A normal completion clears
            // the lock and raises TransitionComplete.
            if (isTransitionComplete && isZoomTransitionComplete && m_FollowTarget == null)
            {
                IsTransition = false;
                m_IsLock = false;
                DispatchEvent(CameraEventType.TransitionComplete);
            }
        }
        #region 鼠标控制

        if (m_IsLock)
        {
            return;
        }


        #region PC操作
        //滚轮缩放
        var wheelDelta = Input.GetAxis("Mouse ScrollWheel");
        if (wheelDelta.Equals(0) == false)
        {
            // The wheel acts only while the pointer is inside the camera's viewport.
            if (m_IsoCamera.pixelRect.Contains(Input.mousePosition))
            {
                // Scrolling up shrinks the size: at size 3, a wheel delta of 0.1 gives 2.8, which
                // is then clamped to the zoom range.
                var zoom = wheelDelta * -2 + m_IsoCamera.orthographicSize;
                zoom = Mathf.Clamp(zoom, m_MinZoom, m_MaxZoom);

                SetZoom(zoom);
            }
        }



        var posX = m_IsoCamera.transform.position.x;
        var posY = m_IsoCamera.transform.position.y;


        // A drag starts only from a press that is not over UI and only when no drag is running.
        // The press records the screen point and the camera position as anchors.
        if (Input.GetMouseButtonDown(0) && m_IsMouseMove == false && Singleton<UIManager>.Instance.IsRaycastUI() == false)
        {
            m_TouchStartPosition = Input.mousePosition;
            m_TouchStartCameraPosition = m_IsoCamera.transform.position;
            m_IsMouseMove = true;
        }
        #endregion
        //移动端操作
        var touchCount = Input.touchCount;
        // Touches are handled only while a drag is active.
        if (touchCount > 0 && m_IsMouseMove)
        {
            if (touchCount == 1)
            {
                var touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    m_TouchStartPosition = touch.position;
                    m_TouchStartCameraPosition = m_IsoCamera.transform.position;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    // Screen points become world points through the camera's ray origins. Moving
                    // the camera by the negative difference keeps the touched world point under
                    // the finger: a drag worth +2 world units in x puts the camera 2 units left of
                    // where it started.
                    var ray = m_IsoCamera.ScreenPointToRay(m_TouchStartPosition);
                    var touchRay = m_IsoCamera.ScreenPointToRay(touch.position);
                    var touchWorldPos = touchRay.origin;
                    var toTouchWorldPos = touchWorldPos - ray.origin;

                    var xPos = toTouchWorldPos.x * -1;
                    var yPos = toTouchWorldPos.y * -1;

                    posX = m_TouchStartCameraPosition.x + xPos;
                    posY = m_TouchStartCameraPosition.y + yPos;

                    SetPosition(posX, posY);
                }
            }
            else if (touchCount == 2)
            {
                // 双指缩放的屏幕坐标
                var touchOne = Input.GetTouch(0);
                var touchTwo = Input.GetTouch(1);

                // When one finger lifts, the anchors move to the remaining finger and the current
                // camera, so the next one-finger frame does not jump. The return also skips click
                // forwarding for this frame.
                if (touchOne.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Canceled)
                {
                    m_TouchStartPosition = touchTwo.position;
                    m_TouchStartCameraPosition = m_IsoCamera.transform.position;
                    return;
                }
                else if (touchTwo.phase == TouchPhase.Ended || touchTwo.phase == TouchPhase.Canceled)
                {
                    m_TouchStartPosition = touchOne.position;
                    m_TouchStartCameraPosition = m_IsoCamera.transform.position;
                    return;
                }

                if (touchTwo.phase == TouchPhase.Began)
                {
                    m_StartPinchDistance = (touchOne.position - touchTwo.position).magnitude;
                    m_TouchStartZoom = m_IsoCamera.orthographicSize;
                }

                var pinchDistance = (touchOne.position - touchTwo.position).magnitude;
                // Spreading the fingers from 100 to 200 px gives 0.5, then 0.25, then 0.625, so
                // size 4 becomes 2.5. Pinching from 200 to 100 gives 2, then 4, then 2.5.
                var zoom = m_StartPinchDistance / pinchDistance;
                zoom *= zoom; // increase the effect
                zoom = (zoom - 1.0f) * 0.5f + 1.0f; // nullify it partially so that the zoom is not too drastic

                var zoomValue = Mathf.Clamp(m_TouchStartZoom * zoom, m_MinZoom, m_MaxZoom);
                SetZoom(zoomValue);

                SetPosition(m_IsoCamera.transform.position.x, m_IsoCamera.transform.position.y, false);
            }
        }
        else if (Input.GetMouseButton(0) && m_IsMouseMove)
        {
            // The mouse drag uses the same anchor mapping as the one-finger drag and runs only
            // when there are no touches.
            var ray = m_IsoCamera.ScreenPointToRay(m_TouchStartPosition);
            var touchRay = m_IsoCamera.ScreenPointToRay(Input.mousePosition);
            var touchWorldPos = touchRay.origin;
            var toTouchWorldPos = touchWorldPos - ray.origin;

            var xPos = toTouchWorldPos.x * -1;
            var yPos = toTouchWorldPos.y * -1;

            posX = m_TouchStartCameraPosition.x + xPos;
            posY = m_TouchStartCameraPosition.y + yPos;

            SetPosition(posX, posY);
        }

        if (m_IsMouseMove == false)
        {
            // A left release counts as a click only within 5 pixels of where the press began;
            // right releases are forwarded without that test.
            if (Input.GetMouseButtonUp(0) && Vector3.Distance(Input.mousePosition, m_TouchStartPosition) < 5)
            {
                InputManager.Instance.OnMouseLeftUp();
            }
            if (Input.GetMouseButtonUp(1))
            {
                InputManager.Instance.OnMouseRightUp();
            }
        }

        #endregion
    }

    public void Destroy()
    {
        // Unregisters, so OnLateUpdate stops being called.
        UpdateManager.Instance.RemoveHandler(this);
    }

    /// <summary>
    /// Snaps straight to the targets and unlocks, without raising TransitionComplete.
    /// </summary>
    private void TransitionComplete()
    {
        m_IsoCamera.orthographicSize = m_ToZoom;
        m_IsoCamera.transform.position = m_ToPosition;

        IsTransition = false;
        m_IsLock = false;
    }

    /// <summary>
    /// 跟随物体，物体一定是世界坐标
    /// </summary>
    /// <param name="go"></param>
    /// <param name="offset"></param>
    public void StartFollow(GameObject go, Vector2 offset)
    {
        // A null target is ignored. Following uses the default speed and saves the current zoom
        // for StopFollow; the offset is applied from the next frame, when OnLateUpdate recomputes
        // the target.
        if (go != null)
        {
            m_FollowTarget = go;
            m_FollowTargetOffset = offset;
            m_IsLock = true;
            m_IsTransition = true;
            m_ToPosition = new Vector3(go.transform.position.x, go.transform.position.y, Position.z);

            m_ZoomSpeed = m_DefaultSpeed;
            m_MoveSpeed = m_DefaultSpeed;

            m_RecoverZoom = Zoom;
        }
    }

    public void StopFollow()
    {
        m_FollowTarget = null;

        TransitionComplete();

        // After the snap, if the size differs from the one saved at StartFollow, a new transition
        // at default speed restores it.
        if (m_RecoverZoom.Equals(Zoom) == false)
            SetZoomTo(m_RecoverZoom);
    }

    public GameObject FollowTarget
    {
        get { return m_FollowTarget; }
    }

    public void SetZoomTo(float zoom)
    {
        TransitionTo(zoom, Position.x, Position.y, m_DefaultSpeed);
    }

    public void SetZoomTo(float zoom, float time)
    {
        // The time argument is passed on as the per-second lerp speed.
        TransitionTo(zoom, Position.x, Position.y, time);
    }

    public void SetPositionTo(float x, float y)
    {
        TransitionTo(Zoom, x, y, m_DefaultSpeed);
    }

    public void SetPositionTo(float x, float y, float time)
    {
        TransitionTo(Zoom, x, y, time);
    }

    public void SetZoom(float zoom, bool isReset = true)
    {
        // Requests are ignored while clicks or the camera are locked or a transition runs. The
        // zoom is not clamped here, so callers clamp it. With isReset false, m_ToZoom keeps its
        // value.
        if (IsLockClick() == true)
        {
            return;
        }

        if (IsLockCamera() == true)
        {
            return;
        }

        if (m_IsTransition == true)
        {
            return;
        }

        if (isReset == true)
        {
            m_ToZoom = zoom;
        }
        

        m_IsoCamera.orthographicSize = zoom;
    }

    public void SetPosition(float x, float y, bool isReset = true)
    {
        if (IsLockClick() == true)
        {
            return;
        }

        if (m_IsTransition == true)
        {
            return;
        }
        // The camera keeps its z; with isReset false, m_ToPosition keeps its value.
        var pos = new Vector3(x, y, Position.z);
        if (isReset == true)
        {
            m_ToPosition = pos;
        }

        m_IsoCamera.transform.position = pos;
    }


    public void TransitionTo(float zoom, float x, float y)
    {
        TransitionTo(zoom, x, y, m_DefaultSpeed);
    }

    public void TransitionTo(float zoom, float x, float y, float speed)
    {
        // Locks manual input until OnLateUpdate reaches both targets. The zoom is clamped to the
        // range, but the position is used as given.
        m_IsLock = true;
        m_IsTransition = true;

        m_ToZoom = Mathf.Clamp(zoom, m_MinZoom, m_MaxZoom);
        m_ToPosition = new Vector3(x, y, Position.z);

        m_ZoomSpeed = speed;
        m_MoveSpeed = speed;

        // Listeners learn of the start here; the end arrives from OnLateUpdate as
        // TransitionComplete.
        DispatchEvent(CameraEventType.TransitionStart);
    }



    public bool IsPosition(Vector3 position)
    {
        // position is a struct copy, so only this local value takes the camera's z. The comparison
        // therefore ignores depth and uses the same 0.01 tolerance as transitions.
        position.z = Position.z;
        var result = Vector3.Distance(Position, position) <= 0.01f;

        return result;
    }

    public bool IsZoom(float zoom)
    {
        var result = Mathf.Abs(zoom - Zoom) <= 0.01f; ;

        return result;
    }

    public float MinZoom
    {
        get { return m_MinZoom; }
    }

    public float MaxZoom
    {
        get { return m_MaxZoom; }
    }
}
