/*
 * Runs the mode in which the player picks a placed building and moves it to another tile, paying
 * the gold cost of the first Move-type build config. StartMoveHandler enters the mode: it builds
 * one reusable default preview proxy on the first call, and either shows a green copy of the
 * chosen building or shows the default preview. It then switches input, hides actors and pauses
 * the update manager. OnUpdate and the mouse handlers move the preview to the screen-centre or
 * cursor tile and recompute m_IsValid. PutBuild charges the gold, replaces the real building with
 * one at the new tile and rebinds its workers. CancelPreview undoes what StartMoveHandler set up.
 * m_DraggingProxy always refers either to m_DefaultProxy or to a copy, and the code tells them
 * apart by reference.
 */
using UnityEngine;

public class BuildMoveManager : Singleton<BuildMoveManager>, IInputHandler
{
    public string Name { get { return m_DraggingProxy.Lo.Name; } }
    /// <summary>
    /// Reads the cost from the config loaded into the default preview, so it is 0 until the first
    /// StartMoveHandler call creates that proxy.
    /// </summary>
    public int Cost
    {
        get
        {
            if (m_DefaultProxy != null)
            {
                return m_DefaultProxy.Lo.BuildCost;
            }
            return 0;
        }
    }

    private bool m_IsRunning;
    private BuildProxy m_DefaultProxy;
    /// <summary>
    /// Either m_DefaultProxy or a copy made by CopyProxy; most branches below check which by
    /// reference comparison.
    /// </summary>
    private BuildProxy m_DraggingProxy;

    /// <summary>
    /// Id of the real building that is hidden while its copy is dragged; 0 means no building is
    /// picked.
    /// </summary>
    private long m_SelectProxyId = 0;
    /// <summary>
    /// The picked building's original tile; dropping the copy back on it counts as valid and moves
    /// nothing.
    /// </summary>
    private Vector2Int m_SelectProxyIsoPosition;

    private Vector2Int m_CurMoveIsoPosition;
    private Vector2Int m_LastMoveIsoPosition;

    /// <summary>
    /// Screen-centre tile when a mouse drag ended; Mouse mode in OnUpdate waits until the centre
    /// leaves this tile.
    /// </summary>
    private Vector2Int m_ReleaseDragCenterPosition;

    /// <summary>
    /// First config with Type Move found in the config dictionary; its BuildCost is charged for
    /// every real move.
    /// </summary>
    private Map.BuildConfigLO m_MoveLo;

    private bool m_IsValid = false;

    private bool m_IsFromAssignBuild = true;

    /// <summary>
    /// Zero alpha, so an overlay set to this color is invisible.
    /// </summary>
    private static readonly Color HideColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Camera mode tracks the screen-centre tile; Mouse mode tracks the cursor while m_IsDragging
    /// is set.
    /// </summary>
    private InputBuildDragMode m_DragMode;
    private bool m_IsDragging = false;
    public void StartHandler() { }
    public void ExitHandler() { }
    public void StartMoveHandler(long id = 0)
    {
        // A second call while the mode is active does nothing, so nothing is rebuilt or hidden
        // twice.
        if (m_IsRunning)
        {
            return;
        }
        m_IsRunning = true;

        m_IsDragging = false;
        // Sentinel values so the first OnUpdate differs from the current tile and is not skipped,
        // unless that tile is itself (9999, 9999).
        m_LastMoveIsoPosition = new Vector2Int(9999, 9999);
        m_ReleaseDragCenterPosition = new Vector2Int(9999, 9999);
        // The default preview is created once and reused by every later session.
        if (m_DefaultProxy == null)
        {
            foreach (Map.BuildConfigLO lo in Map.BuildConfigLO.Dictionary.Values)
            {
                if (lo.Type == BuildType.Move)
                {
                    m_MoveLo = lo;
                    break;
                }
            }

            m_DefaultProxy = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
            m_DefaultProxy.gameObject.name = "PreviewRoad";
            BuildVo vo = new BuildVo();
            vo.Id = -1;
            vo.BaseId = m_MoveLo.id;
            vo.IsoPosition = Vector2Int.zero;
            vo.Direction = DirectionType.RightDown;
            m_DefaultProxy.UpdateInfo(vo);
        }

        BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(id);
        if (proxy != null)
        {
            m_IsFromAssignBuild = true;
            // The same movability rule is checked again in OnMouseLeftUp when a building is
            // clicked.
            if (proxy.Lo.IsMove && !proxy.IsDismantling && proxy.Lo.Type != BuildType.Cave && proxy.Lo.Type != BuildType.Decorate)
            {
                // Hides the real building so only its copy is seen while dragging; the copy is
                // then tinted green as a valid start.
                proxy.Visible = false;
                m_SelectProxyId = proxy.Id;
                m_SelectProxyIsoPosition = proxy.IsoPosition;
                m_DraggingProxy = CopyProxy(proxy);
                Singleton<MapManager>.Instance.AddTempBuild(m_DraggingProxy.gameObject);
                m_DraggingProxy.IsSelectBuild = true;
                m_DraggingProxy.IsShowAffectArea = true;
                m_DraggingProxy.IsShowAttackArea = true;
                m_DraggingProxy.UpdateOccupationRect();
                m_DraggingProxy.OverlayColor = Color.green;

                Singleton<AudioManager>.Instance.PlaySound("Build_Put");

            }
            else
            {
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("BuildModel_Pop_CantMove"));
            }
        }
        else
        {
            // No building was found for id, so the invisible default preview is used until a
            // building is clicked.
            m_DraggingProxy = m_DefaultProxy;
            m_DraggingProxy.IsSelectBuild = true;
            m_DraggingProxy.IsShowAffectArea = false;
            m_DraggingProxy.IsShowAttackArea = false;
            m_DraggingProxy.OverlayColor = HideColor;
            m_DraggingProxy.gameObject.SetActive(true);

            Singleton<MapManager>.Instance.AddTempBuild(m_DraggingProxy.gameObject);
        }

        // CancelPreview undoes these three calls; OnUpdate(0) places the preview at once instead
        // of waiting for the next frame.
        Singleton<InputManager>.Instance.ChangeModel(InputType.BuildMove);
        Singleton<MapManager>.Instance.HideActors();
        Singleton<UpdateManager>.Instance.Pause();
        m_DragMode = InputBuildDragMode.Camera;
        OnUpdate(0);
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_DraggingProxy != null)
        {
            switch (m_DragMode)
            {
                // After a drag ends, the mode stays Mouse until the camera pans. For example,
                // released at centre (10,4): while the centre stays (10,4) the distance is 0 and
                // this returns; at (11,4) it switches to Camera mode.
                case InputBuildDragMode.Mouse:
                    if (!m_IsDragging)
                    {
                        float distance1 = Vector2Int.Distance(Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f)), m_ReleaseDragCenterPosition);
                        if (distance1 <= 0)
                        {
                            return;
                        }
                        m_DragMode = InputBuildDragMode.Camera;
                    }
                    else
                    {
                        m_CurMoveIsoPosition = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
                    }
                    break;
                default:
                    m_CurMoveIsoPosition = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
                    break;
            }

            // Vector2Int.Distance is 0 only for equal tiles, so all the work below runs once per
            // tile change and not every frame.
            float distance = Vector2Int.Distance(m_CurMoveIsoPosition, m_LastMoveIsoPosition);
            if (distance <= 0)
            {
                return;
            }
            m_LastMoveIsoPosition = m_CurMoveIsoPosition;
            var node = Singleton<MapManager>.Instance.GetNode(m_CurMoveIsoPosition);
            // Off the map grid the preview is hidden; m_IsValid keeps its previous value.
            if (node == null)
            {
                m_DraggingProxy.gameObject.SetActive(false);
                return;
            }
            // The move sound is muted while the camera is in transition.
            if (!Singleton<CameraManager>.Instance.IsTransition)
            {
                Singleton<AudioManager>.Instance.PlaySound("Build_Move");
            }
            m_DraggingProxy.gameObject.SetActive(true);
            m_DraggingProxy.IsoPosition = m_CurMoveIsoPosition;
            m_DraggingProxy.UpdateOccupationRect();
            m_DraggingProxy.UpdateValidState();
            // A tile is valid when its node is buildable or when it is the picked building's own
            // tile, which that building occupies.
            bool isValid = node.Type == AStarNodeState.Buildable || Vector2Int.Distance(m_DraggingProxy.IsoPosition, m_SelectProxyIsoPosition) <= 0;
            // Road-connected buildings also need at least one of the four neighbouring tiles to be
            // a Road tile. For example, at (5,5) each offset in FourDirection is added to (5,5)
            // and looked up.
            if (isValid && m_DraggingProxy.Lo.IsConnectRoad)
            {
                bool hasCloseRoad = false;
                for (int d = 0; d < MapType.FourDirection.Length; d++)
                {
                    Vector2Int direction = MapType.FourDirection[d];
                    MapTile roadTile = Model<MapModel, MapModelEventType>.Instance.GetTile(m_CurMoveIsoPosition + direction);
                    if (roadTile != null && roadTile.RuleType == TileRuleType.Road)
                    {
                        hasCloseRoad = true;
                        break;
                    }
                }
                isValid = hasCloseRoad;
            }

            m_IsValid = isValid;

            // Only a copy gets colors: green or red when moved, and a green overlay with a white
            // select tint on its original tile. The default preview keeps HideColor.
            if (m_DraggingProxy != null && m_DraggingProxy != m_DefaultProxy)
            {
                m_DraggingProxy.gameObject.SetActive(true);
                m_DraggingProxy.IsoPosition = m_CurMoveIsoPosition;
                m_DraggingProxy.UpdateOccupationRect();
                m_DraggingProxy.UpdateValidState();
                if (Vector2Int.Distance(m_DraggingProxy.IsoPosition, m_SelectProxyIsoPosition) > 0)
                {
                    var color = m_IsValid ? Color.green : Color.red;
                    m_DraggingProxy.OverlayColor = color;
                    m_DraggingProxy.SelectRenderOverlyColor = color;
                }
                else
                {
                    m_DraggingProxy.OverlayColor = Color.green;
                    m_DraggingProxy.SelectRenderOverlyColor = Color.white;
                }
            }
        }
    }

    public void DoRotate()
    {
        if (m_DraggingProxy != null)
        {
            // Toggles between the two diagonal directions; any other direction becomes RightDown.
            m_DraggingProxy.Direction = m_DraggingProxy.Direction == DirectionType.RightDown ? DirectionType.LeftDown : DirectionType.RightDown;
        }
    }

    /// <summary>
    /// Steps run in this order: the validity check, the unchanged-tile case (reset with no charge),
    /// the lookup of the real building, the gold check, then the charge and the rebuild.
    /// </summary>
    public void PutBuild()
    {
        if (m_DraggingProxy != null)
        {
            if (!m_IsValid)
            {
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("BuildModel_Pop_CantPut"));
                return;
            }

            if (Vector2Int.Distance(m_DraggingProxy.IsoPosition, m_SelectProxyIsoPosition) <= 0)
            {
                ResetToDefaultState();
                return;
            }

            // With only the default preview in use, no building is picked and nothing is placed.
            if (m_SelectProxyId <= 0)
            {
                return;
            }

            BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_SelectProxyId);
            if (proxy == null)
            {
                return;
            }

            if (Model<WalletModel, WalletModelEvent>.Instance.Gold < m_MoveLo.BuildCost)
            {
                Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("Common_Pop_NotEnoughGold"));
                return;
            }

            // The gain/loss popup is shown at the new tile only for a nonzero cost.
            if (m_MoveLo.BuildCost != 0)
            {
                RewardPopArgs rewardPopArgs = ActorProUtils.GetRewardPopArgs("BuildMove", RewardType.Gold, -m_MoveLo.BuildCost, false);
                if (rewardPopArgs != null)
                {
                    Singleton<RewardPopManager>.Instance.PlayPop(rewardPopArgs, Singleton<MapManager>.Instance.GetWorldPosition(m_DraggingProxy.IsoPosition));
                }
            }

            //扣除资源-转移钱花
            Model<WalletModel, WalletModelEvent>.Instance.Gold -= m_MoveLo.BuildCost;
            Model<UserModel, UserModelEventType>.Instance.AddOtherCostLog(-m_MoveLo.BuildCost);

            // The building's data is cloned before RemoveBuild and then read from the clone,
            // including its bound workers.
            BuildVo oldVo = proxy.Vo.Clone<BuildVo>();

            //删除选择的建筑对象
            Model<BuildModel, BuildModelEventType>.Instance.RemoveBuild(proxy.Id);

            //创建的新建筑数据
            oldVo.IsoPosition = m_DraggingProxy.IsoPosition;
            oldVo.Direction = m_DraggingProxy.Direction;


            // The moved building gets a fresh id, so anything that held the old id must be pointed
            // at the new one below.
            oldVo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(Model<BuildModel, BuildModelEventType>.Instance.ModelName);

            //创建新建筑对象
            Model<BuildModel, BuildModelEventType>.Instance.CreateBuild(oldVo);

            BuildProxy newBuildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(oldVo.Id);
            // Each bound worker is re-linked: for a Home building the resident's Home becomes the
            // new id; for any other type the new building is added as assigned work.
            for (int i = 0; i < oldVo.BindWorkers.Count; i++)
            {
                ResidentActor resident = Singleton<MapManager>.Instance.GetActor<ResidentActor>(oldVo.BindWorkers[i]);
                switch (newBuildProxy.Lo.Type)
                {
                    case BuildType.Home:
                        resident.Home = oldVo.Id;
                        break;
                    default:
                        resident.AddAssignWork(newBuildProxy);
                        break;
                }
            }
            Singleton<AudioManager>.Instance.PlaySound("Build_Put");

            // Destroys the copy, and the default preview takes over its tile.
            ResetToDefaultState();

            Model<BuildModel, BuildModelEventType>.Instance.DispatchEvent(BuildModelEventType.PreviewCostUpdate, null);

            // A session started for a specific building ends after one successful move; otherwise
            // the player stays in the mode and can pick another building.
            if (m_IsFromAssignBuild)
            {
                m_IsFromAssignBuild = false;
                CancelPreview();
            }
        }
    }

    public void OnMouseRightUpAnyWhere()
    {
    }

    /// <summary>
    /// A release that ends a drag only records the centre tile. A click on the copy's own tile
    /// places it. A click with the default preview picks the building under the cursor. A click
    /// elsewhere with a copy moves the copy there.
    /// </summary>
    public void OnMouseLeftUp()
    {
        if (m_IsDragging)
        {
            m_ReleaseDragCenterPosition = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            m_IsDragging = false;
            return;
        }
        Vector2Int pos = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
        if (m_DraggingProxy != m_DefaultProxy)
        {
            if (m_DraggingProxy.IsoPosition.Equals(pos))
            {
                PutBuild();
                return;
            }
        }
        if (m_DraggingProxy == m_DefaultProxy)
        {
            ResetToDefaultState();
            //已经有建筑物选中了 现在选中另一个建筑物
            BuildProxy b = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(pos);
            if (b != null)
            {
                if (b.Lo.IsMove && !b.IsDismantling && b.Lo.Type != BuildType.Cave && b.Lo.Type != BuildType.Decorate)
                {
                    b.Visible = false;
                    m_SelectProxyId = b.Id;
                    m_SelectProxyIsoPosition = b.IsoPosition;
                    // The default preview is hidden behind the new copy rather than destroyed.
                    m_DraggingProxy.IsSelectBuild = false;
                    m_DraggingProxy.OverlayColor = HideColor;
                    m_DraggingProxy = CopyProxy(b);
                    Singleton<MapManager>.Instance.AddTempBuild(m_DraggingProxy.gameObject);
                    m_DraggingProxy.IsSelectBuild = true;
                    m_DraggingProxy.IsShowAffectArea = true;
                    m_DraggingProxy.IsShowAttackArea = true;
                    m_DraggingProxy.UpdateOccupationRect();
                    m_DraggingProxy.OverlayColor = Color.green;
                    Singleton<AudioManager>.Instance.PlaySound("Build_Put");
                    return;
                }
                else
                {
                    Singleton<PopMgr>.Instance.Show(LaMgr.GetLa("BuildModel_Pop_CantMove"));
                    return;
                }
            }
        }
        else
        {
            // Unlike OnUpdate, only a buildable node counts as valid here, and a missing node is
            // invalid.
            m_DraggingProxy.IsoPosition = pos;
            m_DraggingProxy.UpdateOccupationRect();
            m_DraggingProxy.UpdateValidState();
            var node = Singleton<MapManager>.Instance.GetNode(pos);
            bool isValid = node != null && node.Type == AStarNodeState.Buildable;
            if (isValid && m_DraggingProxy.Lo.IsConnectRoad)
            {
                bool hasCloseRoad = false;
                for (int d = 0; d < MapType.FourDirection.Length; d++)
                {
                    Vector2Int direction = MapType.FourDirection[d];
                    MapTile roadTile = Model<MapModel, MapModelEventType>.Instance.GetTile(pos + direction);
                    if (roadTile != null && roadTile.RuleType == TileRuleType.Road)
                    {
                        hasCloseRoad = true;
                        break;
                    }
                }
                isValid = hasCloseRoad;
            }
            m_IsValid = isValid;

            var color = m_IsValid ? Color.green : Color.red;
            m_DraggingProxy.OverlayColor = color;
            m_DraggingProxy.SelectRenderOverlyColor = color;
        }
    }

    protected BuildProxy CopyProxy(BuildProxy proxy)
    {
        BuildVo v = new BuildVo();
        v.Id = -2;
        v.BaseId = proxy.Vo.BaseId;
        v.IsoPosition = proxy.IsoPosition;
        v.Direction = proxy.Direction;
        v.ProVo = proxy.ProVo;
        BuildProxy p = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
        p.UpdateInfo(v);
        return p;
    }

    public void OnMouseLeftUpAnyWhere()
    {
        // A drag released outside the map still records the centre tile and stops dragging.
        if (m_IsDragging)
        {
            m_ReleaseDragCenterPosition = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
            m_IsDragging = false;
            return;
        }
    }

    public void OnMouseLeftDown()
    {
        var pos = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
        // A drag starts only when the press lands on the preview's current tile.
        if (m_DraggingProxy.IsoPosition.Equals(pos))
        {
            m_DragMode = InputBuildDragMode.Mouse;
            m_IsDragging = true;
        }

    }

    public bool OnMouseLeftKeepDown()
    {
        return m_IsDragging;
    }
    /// <summary>
    /// The explicit interface version discards the result; the public one lets callers ask whether
    /// a drag is in progress.
    /// </summary>
    void IInputHandler.OnMouseLeftKeepDown() { OnMouseLeftKeepDown(); }

    public void OnMouseRightUp()
    {
        CancelPreview();
    }

    public void OnMouseRightDown()
    {
    }

    public void OnMouseRightKeepDown()
    {
    }

    /// <summary>
    /// Clears the selection and returns to the default preview, which takes the copy's last tile so
    /// the next preview starts where the player left off.
    /// </summary>
    private void ResetToDefaultState()
    {
        if (m_SelectProxyId > 0)
        {
            BuildProxy b = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_SelectProxyId);
            if (b != null)
            {
                // Refreshes the real building's valid state once its copy is no longer shown.
                b.UpdateValidState();
            }
            m_SelectProxyId = 0;
        }

        if (m_DraggingProxy != null && m_DraggingProxy != m_DefaultProxy)
        {
            m_DefaultProxy.IsoPosition = m_DraggingProxy.IsoPosition;
            m_DraggingProxy.IsSelectBuild = false;
            m_DraggingProxy.IsShowAffectArea = false;
            m_DraggingProxy.IsShowAttackArea = false;
            // The copy is recovered and then destroyed, and never reused.
            m_DraggingProxy.Recover();
            GameObject.Destroy(m_DraggingProxy.gameObject);
            m_DraggingProxy = null;
        }

        if (m_DefaultProxy != null)
        {
            m_DefaultProxy.gameObject.SetActive(true);
            m_DefaultProxy.IsSelectBuild = true;
            m_DefaultProxy.IsShowAffectArea = true;
            m_DefaultProxy.IsShowAttackArea = true;
            m_DraggingProxy = m_DefaultProxy;
        }
    }

    /// <summary>
    /// Resets, hides the default preview, clears the dragging reference and restores input, actors
    /// and updates, so a later StartMoveHandler call can run again.
    /// </summary>
    public void CancelPreview()
    {
        ResetToDefaultState();
        if (m_DefaultProxy != null)
        {
            m_DefaultProxy.gameObject.SetActive(false);
            m_DefaultProxy.IsSelectBuild = false;
            m_DefaultProxy.IsShowAffectArea = false;
            m_DefaultProxy.IsShowAttackArea = false;
            m_DraggingProxy = m_DefaultProxy;
        }
        m_DraggingProxy = null;
        m_IsRunning = false;

        m_IsDragging = false;

        Singleton<InputManager>.Instance.ChangeModel(InputType.Common);
        Singleton<MapManager>.Instance.ShowActors();
        Singleton<UpdateManager>.Instance.Resume();

        m_IsRunning = false;
        m_LastMoveIsoPosition = new Vector2Int(9999, 9999);
    }
}
