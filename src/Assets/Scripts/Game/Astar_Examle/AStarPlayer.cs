/*
 * Moves this object along a path from MapManager. A left click in Update turns the mouse position
 * into an isometric cell and asks for a path from the current position, and FixedUpdate then steps
 * toward each waypoint in turn at a fixed speed. m_Path drives the movement and is cleared on
 * arrival, while m_DrawPath holds the same list and stays set, so the last path keeps being drawn
 * as green debug lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStarPlayer : MonoBehaviour
{
    /// <summary>
    /// World units per second; inside FixedUpdate Time.deltaTime is the fixed timestep, so at
    /// Unity's default 0.02 each step covers 0.02 units.
    /// </summary>
    private float playerMoveSpeed = 1f;
    private bool stopMove = true;

    private Vector3 targetPosition;

    /// <summary>
    /// Kept after arrival, unlike m_Path, so the debug lines outlive the movement.
    /// </summary>
    private List<Vector3> m_DrawPath;
    private List<Vector3> m_Path;// 具体的寻路点

    /// <summary>
    /// Index into m_Path of the waypoint currently being approached.
    /// </summary>
    private int m_Progress;

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))//鼠标点击，移动player
        {
            Vector2Int destPos = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
            m_Path = Singleton<MapManager>.Instance.FindPath(transform.position, destPos,true,true);
            // A null result leaves any movement already in progress untouched.
            if (m_Path != null)
            {
                m_DrawPath = m_Path;
                m_Progress = 0;
                stopMove = false;
            }
        }
    }

    private void FixedUpdate()
    {
        Vector3 targetPos;
        if (m_DrawPath != null)
        {
            // Walks from the last point back to the first, so the first pass draws a zero-length
            // line from the last point to itself.
            int index = m_DrawPath.Count - 1;
            var now = new Vector3(m_DrawPath[index].x, m_DrawPath[index].y, transform.position.z);
            while (index >= 0)
            {
                var next = m_DrawPath[index];
                Debug.DrawLine(now, new Vector3(next.x, next.y, transform.position.z), Color.green);
                index--;
                now = new Vector3(next.x, next.y, transform.position.z);
            }
        }
        if (m_Path == null || stopMove || m_Progress >= m_Path.Count)
        {
            return;
        }
        targetPos = m_Path[m_Progress];

        // Snaps onto the waypoint once it is closer than one step, so the actor never overshoots;
        // e.g. 0.015 away with a 0.02 step snaps and advances to the next index.
        if (VectorUtils.Distance(transform.position, targetPos) < playerMoveSpeed * Time.deltaTime)
        {
            transform.position = IsometricUtils.FixActorPositionZ(targetPos);
            m_Progress++;
            if (m_Progress < m_Path.Count)
            {
                return;
            }
            stopMove = true;
            m_Progress = 0;
            m_Path = null;
        }
        else
        {
            transform.position = IsometricUtils.FixActorPositionZ(Vector3.MoveTowards(transform.position, targetPos, playerMoveSpeed * Time.deltaTime));
        }
    }
}
