/*
 * Runs an interactive wall-placement mode on the isometric map. StartBuildWall pauses updates,
 * hides actors and shows one preview proxy. OnUpdate then moves that proxy to follow either the
 * screen centre or the mouse, and tints it green or red by node state. The left-click handlers
 * move the preview, or start a fill path anchored at the preview cell; a second click on the
 * preview commits it through PutWall, which charges gold and creates the walls. Extra proxies are
 * pooled in m_TempRoads and hidden between uses. CancelBuildWall destroys that pool and restores
 * normal input, actors and updates.
 */
using System.Collections.Generic;
using DG.Tweening;
using Map;
using UnityEngine;

public class BuildWallManager : Singleton<BuildWallManager>, IInputHandler
{
    /// <summary>
    /// Fully transparent white. Proxies are hidden by setting their overlay to it rather than
    /// deactivating them, so pooled fill proxies stay in place for reuse.
    /// </summary>
    private static readonly Color HideColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    ///临时放置的路
    /// </summary>
    private List<BuildProxy> m_TempRoads = new List<BuildProxy>();

    /// <summary>
    /// Guards StartBuildWall against re-entry; only CancelBuildWall clears it.
    /// </summary>
    private bool m_IsRunning;
    /// <summary>
    /// Cell the preview should occupy this frame, taken from the screen centre or the mouse
    /// depending on m_DragMode.
    /// </summary>
    private Vector2Int m_CurMoveIsoPosition;
    /// <summary>
    /// Cell of the last processed move; OnUpdate does no work while the current cell equals it.
    /// </summary>
    private Vector2Int m_LastMoveIsoPosition;
    /// <summary>
    /// Screen-centre cell recorded when a click or drag ends. In Mouse mode the preview stays put
    /// until the centre cell differs from this, meaning the camera has moved.
    /// </summary>
    private Vector2Int m_ReleaseDragCenterPosition;

    /// <summary>
    /// The single preview proxy, created once and kept between sessions; CancelBuildWall only
    /// deactivates it.
    /// </summary>
    private BuildProxy m_DraggingProxy;
    /// <summary>
    /// Wall config used for every preview, temp road and built wall; found in StartBuildWall.
    /// </summary>
    private Map.BuildConfigLO m_WallLo;
    /// <summary>
    /// Mouse mode pins the preview to clicks and drags; Camera mode makes it track the screen
    /// centre.
    /// </summary>
    private InputBuildDragMode m_DragMode;

    /// <summary>
    /// 是否正在拖拽中
    /// </summary>
    private bool m_IsDragging;

    /// <summary>
    /// 是否开启了填充模式
    /// </summary>
    private bool m_IsFilling;

    /// <summary>
    /// 填充起点的坐标
    /// </summary>
    private Vector2Int m_StartFillRoadIsoPosition;

    /// <summary>
    /// 选择填充的路径
    /// </summary>
    private List<ANode> m_FillPath;

    public void StartHandler()
    {
    }

    public void ExitHandler()
    {
    }

    /// <summary>
    /// Repeat calls while a session is running return at once, so the proxy is not added to the map
    /// twice.
    /// </summary>
    public void StartBuildWall()
    {
        if (m_IsRunning)
        {
            return;
        }

        m_IsRunning = true;
        m_IsDragging = false;
        // All three positions are reset to the same fixed sentinel before each session, so state
        // from a previous session is not reused.
        m_LastMoveIsoPosition = new Vector2Int(9999, 9999);
        m_ReleaseDragCenterPosition = new Vector2Int(9999, 9999);
        m_StartFillRoadIsoPosition = new Vector2Int(9999, 9999);
        // The proxy and wall config are set up only on the first session. The wall config is the
        // first Wall entry met while enumerating the config dictionary.
        if (m_DraggingProxy == null)
        {
            foreach (var kv in Map.BuildConfigLO.Dictionary)
            {
                if (kv.Value.Type == BuildType.Wall)
                {
                    m_WallLo = kv.Value;
                    break;
                }
            }

            m_DraggingProxy = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
            m_DraggingProxy.gameObject.name = "PreviewRoad";
            var buildVo = new BuildVo
            {
                Id = -1,
                BaseId = m_WallLo.id,
                IsoPosition = Vector2Int.zero,
                Direction = DirectionType.RightDown
            };
            m_DraggingProxy.UpdateInfo(buildVo);
        }

        // Preview flags and the transparent overlay are reapplied on every start, because earlier
        // sessions may have changed them.
        m_DraggingProxy.IsSelectBuild = true;
        m_DraggingProxy.IsShowAffectArea = false;
        m_DraggingProxy.IsShowAttackArea = false;
        m_DraggingProxy.OverlayColor = HideColor;
        m_DraggingProxy.gameObject.SetActive(true);
        MapManager.Instance.AddTempBuild(m_DraggingProxy.gameObject);
        // Switches input routing to the wall preview, hides actors and pauses updates;
        // CancelBuildWall undoes all three.
        InputManager.Instance.ChangeModel(InputType.WallPreview);
        MapManager.Instance.HideActors();
        UpdateManager.Instance.Pause();
        var screenCenterPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        Vector2Int centerPosition = MapManager.Instance.GetIsoPositionFromMousePosition(screenCenterPosition);
        ANode node = Singleton<MapManager>.Instance.GetNode(centerPosition);
        // If the centre cell is missing or not buildable, the camera is moved to the position
        // GetHasBuildIsoPosition returns, so the preview starts there.
        if (node == null || !node.Buildable)
        {
            Vector2Int validPosition = MapManager.Instance.GetHasBuildIsoPosition(centerPosition);
            Vector3 worldPosition = MapManager.Instance.GetWorldPosition(validPosition);
            CameraManager.Instance.SetPositionTo(worldPosition.x, worldPosition.y);
        }
        // Each session starts by tracking the screen centre. OnUpdate(0) places the preview at
        // once, since m_LastMoveIsoPosition was just reset.
        m_DragMode = InputBuildDragMode.Camera;
        OnUpdate(0);
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_DraggingProxy == null)
        {
            return;
        }

        if (m_DraggingProxy != null)
        {
            if (m_DragMode == InputBuildDragMode.Mouse)
            {
                //鼠标模式
                if (!m_IsDragging)
                {
                    Vector2Int centerPosition =
                        MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f,
                            Screen.height * 0.5f, 0));
                    // Any change at all of the centre cell since release (distance above zero)
                    // hands control back to the camera. The preview then follows the centre from
                    // the next call, because m_CurMoveIsoPosition is not refreshed in this branch.
                    if (Vector2Int.Distance(centerPosition,
                            m_ReleaseDragCenterPosition) > 0)
                    {
                        //中间点变化量超过1时，用摄像机模式
                        m_DragMode = InputBuildDragMode.Camera;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // While dragging, the preview follows the cursor's cell instead of the screen
                    // centre.
                    m_CurMoveIsoPosition =
                        MapManager.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
                }
            }
            else
            {
                //摄像机模式
                m_CurMoveIsoPosition =
                    MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f,
                        Screen.height * 0.5f, 0));
            }

            // Skips all work while the target cell is unchanged, so fill previews and cost events
            // fire only on a cell change.
            if (Vector2Int.Distance(m_CurMoveIsoPosition, m_LastMoveIsoPosition) <= 0)
            {
                return;
            }

            m_LastMoveIsoPosition = m_CurMoveIsoPosition;
            // With fill on, the path is rebuilt from the fixed start to the new cell, so the fill
            // stretches as the preview moves.
            if (m_IsFilling)
            {
                FillPreviewRoad(m_StartFillRoadIsoPosition, m_CurMoveIsoPosition);
            }

            ANode node = Singleton<MapManager>.Instance.GetNode(m_CurMoveIsoPosition);
            // Off-map cells hide the preview. m_LastMoveIsoPosition is already updated, so the
            // preview stays hidden until the cell changes again.
            if (node == null)
            {
                m_DraggingProxy.gameObject.SetActive(false);
                return;
            }
            m_DraggingProxy.gameObject.SetActive(true);
            m_DraggingProxy.IsoPosition = m_CurMoveIsoPosition;

            // Tells listeners the preview cost may have changed; the Cost property reads the new
            // fill path or the single wall price.
            Model<BuildModel, BuildModelEventType>.Instance
                .DispatchEvent(BuildModelEventType.PreviewCostUpdate);
            if (node.Type == AStarNodeState.Buildable)
            {
                m_DraggingProxy.SelectRenderOverlyColor =
                    Color.green;
            }
            else
            {
                m_DraggingProxy.SelectRenderOverlyColor =
                    Color.red;
            }
        }
    }

    /// <summary>
    /// 填充预览的路
    /// </summary>
    /// <param name="startIsoPosition">填充起点坐标</param>
    /// <param name="endIsoPosition">填充终点坐标</param>
    private void FillPreviewRoad(Vector2Int startIsoPosition, Vector2Int endIsoPosition)
    {
        //隐藏填充预览
        ClearTempRoads(false);
        // Temp roads are hidden first, so proxies left over from a longer earlier path vanish.
        // Only the first loopCount proxies are shown again below.
        m_FillPath = GetValidPath(startIsoPosition, endIsoPosition);

        if (m_FillPath != null && m_FillPath.Count > 0)
        {
            // The final node is the preview proxy's own cell, so it is skipped. A one-node path
            // (start equals end) still draws its single proxy.
            int loopCount = m_FillPath.Count > 1 ? m_FillPath.Count - 1 : m_FillPath.Count; //终点的不用计算
            for (int index = 0; index < loopCount; index++)
            {
                ANode node = m_FillPath[index]; //获取当前目标节点
                var tempRoadProxy = GetTempRoadProxy(index);
                tempRoadProxy.IsoPosition = node.IsoPosition;
                // Each cell on the path is shown white if Buildable, otherwise red.
                tempRoadProxy.OverlayColor = node.Buildable ? Color.white : Color.red;
            }
        }
    }
    
    /// <summary>
    /// 获得一个可用的填充路径
    /// </summary>
    /// <returns>如果得到的填充路径是有效的，会返回一个List，如果无效，会返回null</returns>
    private List<ANode> GetValidPath(Vector2Int startIsoPosition, Vector2Int endIsoPosition)
    {
        // The path has an L shape: it steps along the longer axis first, then the shorter one, one
        // cell at a time. For example, start (0,0) and end (3,1) give
        // (0,0),(1,0),(2,0),(3,0),(3,1). If any cell lacks a node, the result is null and no fill
        // is shown.
        float manhatonDistance = Vector2Int.Distance(startIsoPosition, endIsoPosition);
        int dx = endIsoPosition.x - startIsoPosition.x;
        int dy = endIsoPosition.y - startIsoPosition.y;
        List<ANode> tempRoads = new List<ANode>();
        ANode startNode =
            Singleton<MapManager>.Instance.GetNode(startIsoPosition);
        if (startNode != null)
        {
            tempRoads.Add(startNode);
        }
        else
        {
            return null;
        }

        Vector2Int tempPosition = Vector2Int.zero;
        // On a tie (|dx| equals |dy|), the else branch runs, so y is walked first.
        if (Mathf.Abs(dx) > Mathf.Abs(dy))
        {
            // delx is the unit step, -1, 0 or 1. Subtracting it drives dx to exactly zero, so the
            // loop ends after |dx| steps.
            int delx = dx != 0 ? dx / Mathf.Abs(dx) : 0;
            while (dx != 0)
            {
                dx -= delx;
                tempPosition.x += delx;
                ANode targetNode =
                    Singleton<MapManager>.Instance.GetNode(
                        startIsoPosition + tempPosition);
                if (targetNode != null)
                {
                    tempRoads.Add(targetNode);
                }
                else
                {
                    return null;
                }
            }

            int dely = dy != 0 ? dy / Mathf.Abs(dy) : 0;
            while (dy != 0)
            {
                dy -= dely;
                tempPosition.y += dely;
                ANode targetNode =
                    Singleton<MapManager>.Instance.GetNode(
                        startIsoPosition + tempPosition);
                if (targetNode != null)
                {
                    tempRoads.Add(targetNode);
                }
                else
                {
                    return null;
                }
            }
        }
        else
        {
            int dely = dy != 0 ? dy / Mathf.Abs(dy) : 0;
            while (dy != 0)
            {
                dy -= dely;
                tempPosition.y += dely;
                ANode targetNode =
                    Singleton<MapManager>.Instance.GetNode(
                        startIsoPosition + tempPosition);
                if (targetNode != null)
                {
                    tempRoads.Add(targetNode);
                }
                else
                {
                    return null;
                }
            }

            int delx = dx != 0 ? dx / Mathf.Abs(dx) : 0;
            while (dx != 0)
            {
                dx -= delx;
                tempPosition.x += delx;
                ANode targetNode =
                    Singleton<MapManager>.Instance.GetNode(
                        startIsoPosition + tempPosition);
                if (targetNode != null)
                {
                    tempRoads.Add(targetNode);
                }
                else
                {
                    return null;
                }
            }
        }

        return tempRoads;
    }

    /// <summary>
    /// 获得一个已经存在的或新建的填充
    /// </summary>
    /// <returns></returns>
    private BuildProxy GetTempRoadProxy(int index)
    {
        // Grows the pool up to index+1 entries. For example, index 2 with an empty pool creates
        // three proxies, so index stays a valid position in m_TempRoads. Each new proxy is named
        // with the index argument.
        if (m_TempRoads.Count <= index)
        {
            int loopCount = index - m_TempRoads.Count + 1;
            for (int i = 0; i < loopCount; i++)
            {
                var buildVo = new BuildVo
                {
                    Id = -1,
                    BaseId = m_WallLo.id,
                    IsoPosition = Vector2Int.zero,
                    Direction = DirectionType.RightDown
                };
                var buildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
                buildProxy.gameObject.name = "TempRoad" + index;
                MapManager.Instance.AddTempBuild(buildProxy.DisplayObject);
                buildProxy.UpdateInfo(buildVo);
                buildProxy.IsShowAffectArea = false;
                buildProxy.IsShowAttackArea = false;
                m_TempRoads.Add(buildProxy);
            }
        }

        var proxy = m_TempRoads[index];
        // White is reset on every fetch because ClearTempRoads(false) left the proxy transparent;
        // the caller may then recolour it.
        proxy.OverlayColor = Color.white;
        return proxy;
    }

    /// <summary>
    /// 清除填充的预览
    /// </summary>
    /// <param name="isDestroy">是否完全销毁,完全销毁会清空列表</param>
    private void ClearTempRoads(bool isDestroy)
    {
        if (m_TempRoads.Count > 0)
        {
            for (int index = 0; index < m_TempRoads.Count; index++)
            {
                var roadProxy = m_TempRoads[index];
                // isDestroy true recovers and destroys each proxy and empties the pool. False only
                // makes them transparent so they can be reused.
                if (isDestroy)
                {
                    roadProxy.Recover();
                    Object.Destroy(roadProxy.gameObject);
                }
                else
                {
                    roadProxy.OverlayColor = HideColor;
                }
            }

            if (isDestroy)
            {
                m_TempRoads.Clear();
            }
        }
    }

    public void PutWall()
    {
        // A fill path, when present, takes priority over placing a single wall at the preview
        // cell.
        if (m_FillPath != null && m_FillPath.Count > 0)
        {
            int cost = 0;
            for (int index = 0; index < m_FillPath.Count; index++)
            {
                ANode node = m_FillPath[index]; //获取当前目标节点
                // Cost counts only nodes whose Type is Buildable. For example, five path nodes
                // with three buildable and a BuildCost of 10 cost 30.
                if (node.Type == AStarNodeState.Buildable)
                {
                    cost += m_WallLo.BuildCost;
                }
            }

            // If gold is short, a popup shows and the method returns. The fill path and temp roads
            // are left intact, so the player can still cancel or retry.
            if (Model<WalletModel, WalletModelEvent>.Instance.Gold < cost)
            {
                PopMgr.Instance.Show(LaMgr.GetLa("Common_Pop_NotEnoughGold"));
                return;
            }

            // A zero-cost placement shows no gold popup, but the wallet and cost log are still
            // updated with 0.
            if (cost != 0)
            {
                RewardPopArgs args =
                    ActorProUtils.GetRewardPopArgs("BuildRoad", RewardType.Gold, -cost, false);
                if (args != null)
                {
                    RewardPopManager.Instance.PlayPop(args, MapManager.Instance.GetWorldPosition(m_DraggingProxy.IsoPosition));
                }
            }
            Model<WalletModel, WalletModelEvent>.Instance.Gold -= cost;
            Model<UserModel, UserModelEventType>.Instance.AddBuildCostLog (-cost);
            for (int index = 0; index < m_FillPath.Count; index++)
            {
                ANode node = m_FillPath[index]; //获取当前目标节点
                // Walls are created only on nodes whose Buildable is true; other path cells are
                // skipped.
                if (node.Buildable)
                {
                    Model<BuildModel, BuildModelEventType>.Instance.CreateBuild(Model<BuildModel, BuildModelEventType>.Instance.GetBuildVoFromLo(m_WallLo, node.IsoPosition));
                }
            }

            // The fill is ended and its proxies hidden, ready for the next placement.
            m_FillPath = null;
            m_IsFilling = false;
            ClearTempRoads(false);
        }
        else
        {
            if (m_DraggingProxy != null)
            {
                //如果是Buildable状态，会建造
                ANode node =
                    Singleton<MapManager>.Instance.GetNode(
                        m_DraggingProxy.IsoPosition);
                // A single wall needs a buildable node under the preview; otherwise nothing
                // happens and no gold is spent.
                if (node != null && node.Buildable)
                {
                    if (Model<WalletModel, WalletModelEvent>.Instance.Gold < m_WallLo.BuildCost)
                    {
                        PopMgr.Instance.Show(LaMgr.GetLa("Common_Pop_NotEnoughGold"));
                        return;
                    }
                    if (m_WallLo.BuildCost != 0)
                    {
                        RewardPopArgs args =
                            ActorProUtils.GetRewardPopArgs("BuildRoad", RewardType.Gold, -m_WallLo.BuildCost, false);
                        if (args != null)
                        {
                            RewardPopManager.Instance.PlayPop(args, MapManager.Instance.GetWorldPosition(m_DraggingProxy.IsoPosition));
                        }
                    }
                    Model<WalletModel, WalletModelEvent>.Instance.Gold -= m_WallLo.BuildCost;
                    Model<UserModel, UserModelEventType>.Instance.AddBuildCostLog (-m_WallLo.BuildCost);
                    Model<BuildModel, BuildModelEventType>.Instance.CreateBuild(Model<BuildModel, BuildModelEventType>.Instance.GetBuildVoFromLo(m_WallLo, node.IsoPosition));
                    m_FillPath = null;
                    m_IsFilling = false;
                    ClearTempRoads(false);
                }
            }
        }
    }

    public void OnMouseLeftUp()
    {
        // A release that ends a preview drag only records the centre cell; see the else branch.
        if (!m_IsDragging)
        {
            var pos = MapManager.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
            var buildingPos = m_DraggingProxy.IsoPosition;
            // Clicking the preview's own cell toggles fill. The first click anchors a one-cell
            // fill there, and the second commits it through PutWall.
            if (buildingPos.Equals(pos))
            {
                //预览道路位置未发生变化会进入选路流程
                if (m_IsFilling)
                {
                    PutWall();
                    m_IsFilling = false;
                    m_FillPath = null;
                    return;
                }
                
                m_IsFilling = true;
                m_StartFillRoadIsoPosition = pos;
                FillPreviewRoad(m_StartFillRoadIsoPosition, pos);
            }
            else
            {
                // Clicking any other cell drops an active fill and moves the preview there.
                if (m_IsFilling)
                {
                    m_FillPath = null;
                    m_IsFilling = false;
                    ClearTempRoads(false);
                }

                ANode node = Singleton<MapManager>.Instance.GetNode(pos);
                if (node == null)
                {
                    m_DraggingProxy.gameObject.SetActive(false);
                    return;
                }
                m_DraggingProxy.gameObject.SetActive(true);
                m_DraggingProxy.IsoPosition = pos;
                Model<BuildModel, BuildModelEventType>.Instance
                    .DispatchEvent(BuildModelEventType.PreviewCostUpdate);
                if (node.Type == AStarNodeState.Buildable)
                {
                    m_DraggingProxy.SelectRenderOverlyColor =
                        Color.green;
                }
                else
                {
                    m_DraggingProxy.SelectRenderOverlyColor =
                        Color.red;
                }

                // Records the centre cell and switches to Mouse mode, so OnUpdate keeps the
                // preview at the clicked cell until the camera moves.
                m_ReleaseDragCenterPosition = MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
                //设为鼠标模式
                m_DragMode = InputBuildDragMode.Mouse;
            }
        }
        else
        {
            // Ends a preview drag and records the centre cell, so Mouse mode holds the preview
            // where it was dropped.
            m_ReleaseDragCenterPosition = MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            m_IsDragging = false;
        }
    }

    /// <summary>
    /// 在任意处左键抬起
    /// </summary>
    public void OnMouseLeftUpAnyWhere()
    {
        // Does the same reset as the drag branch of OnMouseLeftUp for releases outside the normal
        // handler, so m_IsDragging is not left true.
        if (m_IsDragging)
        {
            //插值动画过程中，点击摄像机拖拽，需要纠正一下拖拽的中点
            m_ReleaseDragCenterPosition = MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            m_IsDragging = false;
        }
    }

    public void OnMouseLeftDown()
    {
        if (m_DraggingProxy != null)
        {
            var pos = MapManager.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
            // A drag starts only when the press lands on the preview's own cell; presses elsewhere
            // are left to camera panning.
            if (m_DraggingProxy.IsoPosition.Equals(pos))
            {
                m_DragMode = InputBuildDragMode.Mouse;
                m_IsDragging = true;
            }
        }
    }

    /// <summary>
    /// Reports whether a preview drag is in progress.
    /// </summary>
    public bool OnMouseLeftKeepDown()
    {
        return m_IsDragging;
    }
    /// <summary>
    /// The interface version calls the public method and discards its result.
    /// </summary>
    void IInputHandler.OnMouseLeftKeepDown() { OnMouseLeftKeepDown(); }

    public void OnMouseRightUp()
    {
        CancelBuildWall();
    }

    public void OnMouseRightDown()
    {
    }

    public void OnMouseRightKeepDown()
    {
    }

    //交互输入取消建造
    public void CancelBuildWall()
    {
        // Unlike the hide used between fills, this destroys the pooled temp roads. The preview
        // proxy is only deactivated and kept for the next StartBuildWall.
        ClearTempRoads(true);
        m_FillPath = null;
        // Clearing m_IsRunning lets StartBuildWall run again.
        m_IsRunning = false;
        m_IsDragging = false;
        m_IsFilling = false;
        InputManager.Instance.ChangeModel(InputType.Common);
        if (m_DraggingProxy != null)
        {
            m_DraggingProxy.gameObject.SetActive(false);
        }

        MapManager.Instance.ShowActors();
        UpdateManager.Instance.Resume();
    }

    public void OnMouseRightUpAnyWhere()
    {
    }

    /// <summary>
    /// 当前要建造物体的名字
    /// </summary>
    public string Name
    {
        // Reads the preview proxy's config, so it needs StartBuildWall to have created the proxy.
        get => m_DraggingProxy.Lo.Name;
    }

    /// <summary>
    /// 单路建造就是路的价格,如果是填充路，计算填充的路数*单路的价格
    /// </summary>
    public int Cost
    {
        get
        {
            if (m_FillPath != null && m_FillPath.Count > 0)
            {
                // The fill price per wall comes from BuildModel for the current wall level,
                // counted only for nodes whose Type is Buildable. For example, a level price of 12
                // with four such nodes gives 48.
                int perCost = BuildModel.Instance.GetBuildCost(m_WallLo.id,
                    DefenseModel.Instance.GetLevel(BuildType.Wall));
                int count = 0;
                for (int index = 0; index < m_FillPath.Count; index++)
                {
                    ANode node = m_FillPath[index]; //获取当前目标节点
                    if (node.Type == AStarNodeState.Buildable)
                    {
                        count += perCost;
                    }
                }
                return count;
            }
            
            // Without a fill, the cost is the preview proxy's config BuildCost.
            return m_DraggingProxy.Lo.BuildCost;
        }
    }
}
