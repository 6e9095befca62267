/*
 * Lets the mouse pan and zoom an orthographic camera while keeping its view inside m_ViewRect.
 * Update reads the scroll wheel and passes a new orthographicSize to SetZoom. It also tracks a
 * left-button drag against a stored start mouse point and start camera position, and sends each
 * new position through SetPosition. Both setters work out where the camera centre may sit so that
 * half the visible width and height stay inside ViewRect, clamp the camera to that range, and
 * centre it on any axis where the view is at least as large as the rect. OnDrawGizmos outlines
 * ViewRect in the scene view.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CameraRectTest : MonoBehaviour
{
    [SerializeField]
    private Vector2 m_Zoom = new Vector2(1, 6);//zoom范围
    [SerializeField]
    private Vector2 m_Size = new Vector2(1366, 768);//相机坐标系宽高
    [SerializeField]
    private Rect m_ViewRect = new Rect(-5, -5, 10, 10); //可视范围，相机可移动范围
    [SerializeField]
    private Camera m_Camera; //摄像机

    /// <summary>
    /// Screen-space mouse point and camera world position captured when a drag starts. Each drag
    /// frame is measured from these rather than from the previous frame, so small errors do not
    /// accumulate.
    /// </summary>
    private Vector2 m_TouchStartPosition;
    private Vector3 m_TouchStartCameraPosition;

    /// <summary>
    /// True between a left-button press and its release; it gates the drag branch in Update.
    /// </summary>
    private bool m_IsMouseMove = false;

    public void Awake()
    {
        // Replaces whatever was assigned in the Inspector, so this component has to sit on the
        // Camera's own GameObject or m_Camera ends up null.
        m_Camera = GetComponent<Camera>();
    }

    public void Update()
    {
        // Release is handled first, so a press in the same frame can start a new drag.
        if (Input.GetMouseButtonUp(0))
        {
            m_IsMouseMove = false;
        }
        //---------------------------------------------缩放
        float scrollDelta = Input.GetAxis("Mouse ScrollWheel");
        // Equals(0) is an exact comparison, so any non-zero wheel input counts.
        if (!scrollDelta.Equals(0))
        {
            // Zooms only while the cursor is inside this camera's pixel rectangle.
            if (m_Camera.pixelRect.Contains(Input.mousePosition))
            {
                // A forward scroll (positive delta) shrinks orthographicSize and zooms in: size 5
                // with delta 0.1 gives 4.8, which is then clamped to m_Zoom (1..6 by default).
                var toZoom = scrollDelta * -2 + m_Camera.orthographicSize;
                toZoom = Mathf.Clamp(toZoom, m_Zoom.x, m_Zoom.y);
                SetZoom(toZoom);
            }
        }

        //---------------------------------------------移动
        float moveX = m_Camera.transform.position.x;
        float moveY = m_Camera.transform.position.y;

        // A drag starts only if none is already running.
        if (Input.GetMouseButtonDown(0) && !m_IsMouseMove)
        {
            m_TouchStartPosition = Input.mousePosition;
            m_TouchStartCameraPosition = m_Camera.transform.position;
            m_IsMouseMove = true;
        }

        if (Input.GetMouseButton(0) && m_IsMouseMove)
        {
            // For an orthographic camera a ray's origin is the world point under the screen point,
            // so the difference between the two origins is the world distance the cursor has
            // dragged. It is negated so the scene follows the cursor, then added to the start
            // camera position.
            var ray = m_Camera.ScreenPointToRay(m_TouchStartPosition);
            var vector = m_Camera.ScreenPointToRay(Input.mousePosition).origin - ray.origin;
            float deltaX = vector.x * -1;
            float deltaY = vector.y * -1;
            moveX = m_TouchStartCameraPosition.x + deltaX;
            moveY = m_TouchStartCameraPosition.y + deltaY;
            SetPosition(moveX, moveY);
        }
    }

    public Camera Camera
    {
        get { return m_Camera; }
    }

    public Vector2 Size
    {
        get { return m_Size; }
        set
        {
            m_Size = value;
        }
    }

    public Rect ViewRect
    {
        get { return m_ViewRect; }
        set
        {
            m_ViewRect = value;
        }
    }

    public Vector2 Zoom
    {
        get { return m_Zoom; }
        set { m_Zoom = value; }
    }
    /// <summary>
    /// Applies the new size first so the clamp below uses the resulting view extent, then pulls the
    /// camera back inside ViewRect.
    /// </summary>
    public void SetZoom(float value)
    {
        //设置摄像机zoom
        m_Camera.orthographicSize = value;

        //根据摄像机zoom设置对应的可视区域,不会超出场景
        float toOrthographicSize = m_Camera.orthographicSize;
        // Visible height is twice orthographicSize, and width scales with the pixel aspect ratio:
        // size 3 on a 16:9 view gives 6 by about 10.67.
        float toAspect = m_Camera.pixelWidth / (float)m_Camera.pixelHeight;
        float toHeight = toOrthographicSize * 2;
        float toWidth = toHeight * toAspect;

        Singleton<LogMgr>.Instance.Log("viewRect", ViewRect.xMin, ViewRect.yMin, ViewRect.xMax, ViewRect.yMax);
        Singleton<LogMgr>.Instance.Log("width", toWidth, "height", toHeight);

        //根据相机当前位置计算up/down/right/left和max/min位置差距
        Vector3 toPosition = m_Camera.transform.localPosition;
        float toOffSetY =toHeight * 0.5f;
        float toOffSetX = toWidth * 0.5f;
        Rect cameraCenterRange = new Rect();
        // The camera centre must stay half a view width or height inside ViewRect. With ViewRect
        // -5..5 and a 6 by 10.67 view, y may range from -2 to 2, while x runs from 0.33 down to
        // -0.33, an inverted range.
        cameraCenterRange.xMin = ViewRect.xMin + toOffSetX;
        cameraCenterRange.xMax = ViewRect.xMax - toOffSetX;
        cameraCenterRange.yMin = ViewRect.yMin + toOffSetY;
        cameraCenterRange.yMax = ViewRect.yMax - toOffSetY;

        Singleton<LogMgr>.Instance.Log("ToPosition", toPosition);

        if (toPosition.x <= cameraCenterRange.xMin)//超出左边界
        {
            toPosition.x = cameraCenterRange.xMin;
        }

        if (toPosition.x >= cameraCenterRange.xMax)
        {
            toPosition.x = cameraCenterRange.xMax;
        }

        if (toPosition.y <= cameraCenterRange.yMin)
        {
            toPosition.y = cameraCenterRange.yMin;
        }

        if (toPosition.y >= cameraCenterRange.yMax)
        {
            toPosition.y = cameraCenterRange.yMax;
        }

        // True only when the range is inverted or has zero width, meaning the view is at least as
        // wide as ViewRect. The clamps above leave x at xMax, this test then holds, and x moves to
        // the range centre, which is the middle of ViewRect (0 in the example).
        if (toPosition.x <= cameraCenterRange.xMin && toPosition.x >= cameraCenterRange.xMax)
        {
            toPosition.x = cameraCenterRange.center.x;
        }

        if (toPosition.y <= cameraCenterRange.yMin && toPosition.y >= cameraCenterRange.yMax)
        {
            toPosition.y = cameraCenterRange.center.y;
        }
        m_Camera.transform.position = toPosition;
    }
    /// <summary>
    /// Clamps a requested x/y in the same way SetZoom clamps the current position, using the
    /// current orthographicSize and keeping the camera's existing z.
    /// </summary>
    public void SetPosition(float x, float y, bool isReset = true)
    {
        var size = m_Camera.orthographicSize;
        float aspect = m_Camera.pixelWidth / (float)m_Camera.pixelHeight;
        float toHeight = size * 2;
        float toWidth = toHeight * aspect;
        float toOffSetY = toHeight * 0.5f;
        float toOffSetX = toWidth * 0.5f;

        Rect cameraCenterRange = new Rect();
        cameraCenterRange.xMin = ViewRect.xMin + toOffSetX;
        cameraCenterRange.xMax = ViewRect.xMax - toOffSetX;
        cameraCenterRange.yMin = ViewRect.yMin + toOffSetY;
        cameraCenterRange.yMax = ViewRect.yMax - toOffSetY;

        Singleton<LogMgr>.Instance.Log(m_Camera.pixelRect);
        Vector3 toPosition = new Vector3(x, y, m_Camera.transform.position.z);
        if (toPosition.x <= cameraCenterRange.xMin)//超出左边界
        {
            toPosition.x = cameraCenterRange.xMin;
        }

        if (toPosition.x >= cameraCenterRange.xMax)
        {
            toPosition.x = cameraCenterRange.xMax;
        }

        if (toPosition.y <= cameraCenterRange.yMin)
        {
            toPosition.y = cameraCenterRange.yMin;
        }

        if (toPosition.y >= cameraCenterRange.yMax)
        {
            toPosition.y = cameraCenterRange.yMax;
        }

        if (toPosition.x <= cameraCenterRange.xMin && toPosition.x >= cameraCenterRange.xMax)
        {
            toPosition.x = cameraCenterRange.center.x;
        }

        if (toPosition.y <= cameraCenterRange.yMin && toPosition.y >= cameraCenterRange.yMax)
        {
            toPosition.y = cameraCenterRange.center.y;
        }
        m_Camera.transform.position = toPosition;
    }

    /// <summary>
    /// Draws the four edges of ViewRect in blue at z = 0, as an editor gizmo.
    /// </summary>
    public void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(new Vector3(m_ViewRect.xMin, m_ViewRect.yMin), new Vector3(m_ViewRect.xMin, m_ViewRect.yMax));
        Gizmos.DrawLine(new Vector3(m_ViewRect.xMin, m_ViewRect.yMax), new Vector3(m_ViewRect.xMax, m_ViewRect.yMax));
        Gizmos.DrawLine(new Vector3(m_ViewRect.xMax, m_ViewRect.yMax), new Vector3(m_ViewRect.xMax, m_ViewRect.yMin));
        Gizmos.DrawLine(new Vector3(m_ViewRect.xMax, m_ViewRect.yMin), new Vector3(m_ViewRect.xMin, m_ViewRect.yMin));
    }

}
