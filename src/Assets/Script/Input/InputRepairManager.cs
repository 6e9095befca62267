/*
 * Drives the repair input mode. StartRepair hides actors, pauses updates and shows a cursor proxy.
 * OnUpdate moves the cursor to the cell under the screen centre or, while dragged, under the
 * mouse, and tints yellow the building GetBuild returns for that cell. Clicking the cursor's own
 * cell repairs that building through RepairBuild, which checks its HP and the wallet, charges a
 * level-based cost and restores full HP. Clicking elsewhere moves the cursor; right-click calls
 * CancelDismantle, which restores Common input and resumes updates.
 */
using DG.Tweening;
using Map;
using UnityEngine;

public class RepairManager : Singleton<RepairManager>, IInputHandler
{
    /// <summary>
    /// Tint for the building under the cursor; UpdateValidState is called to take it off again.
    /// </summary>
    private static readonly Color SelectColor = Color.yellow;
    private static readonly Color HideColor = new Color(1f, 1f, 1f, 0f);

    private bool m_IsRunning;

    //上一次鼠标指针位置
    private Vector2Int m_LastMoveIsoPosition;
    /// <summary>
    /// Building currently highlighted; Repair repairs it and Cost prices it. Cave and Decorate
    /// buildings can be stored here but are never tinted or repaired.
    /// </summary>
    private BuildProxy m_LastSelectBuild;
 
    private BuildProxy m_DraggingProxy;
    /// <summary>
    /// Screen-centre cell recorded when a drag ends; OnUpdate leaves Mouse mode once the centre
    /// moves off it.
    /// </summary>
    private Vector2Int m_ReleaseDragCenterPosition;
    private Vector2Int m_CurMoveIsoPosition;

    /// <summary>
    /// First config of type Repair; seeds the cursor proxy and supplies Name.
    /// </summary>
    private Map.BuildConfigLO m_RepairLo;
    private InputBuildDragMode m_DragMode;
    /// <summary>
    /// 是否正在拖拽中
    /// </summary>
    private bool m_IsDragging;

    public void StartHandler()
    {
    }

    public void ExitHandler()
    {
    }

    /// <summary>
    /// Only the first call finds the repair config and builds the cursor proxy; later calls reuse
    /// it.
    /// </summary>
    public void StartRepair()
    {
        if (m_IsRunning)
        {
            return;
        }

        m_IsRunning = true;
        // Placeholders that the first real cell is compared against, so the first OnUpdate
        // normally sees a change.
        m_LastMoveIsoPosition = new Vector2Int(9999, 9999);
        m_CurMoveIsoPosition = new Vector2Int(9999, 9999);
        m_ReleaseDragCenterPosition = new Vector2Int(9999, 9999);
        if (m_DraggingProxy == null)
        {
            foreach (var kv in Map.BuildConfigLO.Dictionary)
            {
                if (kv.Value.Type == BuildType.Repair)
                {
                    m_RepairLo = kv.Value;
                    break;
                }
            }

            m_DraggingProxy = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
            m_DraggingProxy.gameObject.name = "PreviewRepair";
            var buildVo = new BuildVo
            {
                Id = -1,
                BaseId = m_RepairLo.id,
                IsoPosition = Vector2Int.zero,
                Direction = DirectionType.RightDown
            };
            m_DraggingProxy.UpdateInfo(buildVo);
            m_DraggingProxy.IsShowAffectArea = false;
            m_DraggingProxy.IsShowAttackArea = false;
            //需要创建一个临时控件层
            MapManager.Instance.AddTempBuild(m_DraggingProxy.gameObject);
        }

        m_DraggingProxy.IsSelectBuild = true;

        m_DraggingProxy.gameObject.SetActive(true);
        InputManager.Instance.ChangeModel(InputType.Repair);
        // Places the cursor right away, before actors are hidden and updates are paused.
        OnUpdate(0);
        MapManager.Instance.HideActors();
        UpdateManager.Instance.Pause();
    }

    /// <summary>
    /// Per frame. In Mouse mode without a drag, it waits until the screen centre moves off the
    /// recorded cell, then switches to Camera mode.
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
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

            // Only a change of cell refreshes the cursor and the highlight.
            if (Vector2Int.Distance(m_CurMoveIsoPosition, m_LastMoveIsoPosition) <= 0.0f)
            {
                return;
            }

            m_LastMoveIsoPosition = m_CurMoveIsoPosition;
            MapTile mapTile = Model<MapModel, MapModelEventType>.Instance.GetTile(m_CurMoveIsoPosition);
            // Over a missing tile or one that is not Enabled, the cursor is hidden and the
            // highlight is left as it was.
            if (mapTile == null || mapTile.PartType != MapPartType.Enabled)
            {
                m_DraggingProxy.gameObject.SetActive(false);
                return;
            }
            // The move sound is muted while the camera is in a transition.
            if (!CameraManager.Instance.IsTransition)
            {
                AudioManager.Instance.PlaySound("Build_Move");
            }
            m_DraggingProxy.gameObject.SetActive(true);
            m_DraggingProxy.IsoPosition = m_CurMoveIsoPosition;
            m_DraggingProxy.UpdateOccupationRect();
            m_DraggingProxy.UpdateValidState();
            // The previous highlight is restored before the new building is looked up, so at most
            // one building stays yellow.
            if (m_LastSelectBuild != null && m_LastSelectBuild.Lo.Type != BuildType.Cave && m_LastSelectBuild.Lo.Type != BuildType.Decorate)
            {
                m_LastSelectBuild.UpdateValidState();
                m_LastSelectBuild = null;
            }

            m_LastSelectBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_CurMoveIsoPosition);
            if (m_LastSelectBuild != null && m_LastSelectBuild.Lo.Type != BuildType.Cave && m_LastSelectBuild.Lo.Type != BuildType.Decorate)
            {
                m_LastSelectBuild.OverlayColor = SelectColor;
            }
        }
    }

    /// <summary>
    /// Repairs the highlighted building only while the cursor sits on an Enabled tile.
    /// </summary>
    public void Repair()
    {
        MapTile mapTile = Model<MapModel, MapModelEventType>.Instance.GetTile(m_DraggingProxy.IsoPosition);
        if (mapTile == null || mapTile.PartType != MapPartType.Enabled)
        {
            return;
        }

        RepairBuild(m_LastSelectBuild);
    }

    public void RepairBuild(long id)
    {
        RepairBuild(Model<BuildModel, BuildModelEventType>.Instance.GetBuild(id));
    }

    public void RepairBuild(BuildProxy build)
    {
        if (build == null)
        {
            return;
        }

        // Cave and Decorate buildings are ignored without a popup.
        if (build.Lo.Type == BuildType.Cave || build.Lo.Type == BuildType.Decorate)
        {
            return;
        }

        // A building already at full HP gets a popup and costs nothing.
        if (build.ProVo.Hp >= build.ProVo.HpMax)
        {
            PopMgr.Instance.Show(LaMgr.GetLa("BuildModel_Pop_CantRepair"));
            return;
        }

        // Cost depends only on the building's level, not on how much HP is missing.
        int cost = Model<BuildModel, BuildModelEventType>.Instance.GetRepairCost(build.Level);
        if (Model<WalletModel, WalletModelEvent>.Instance.Gold < cost)
        {
            PopMgr.Instance.Show(LaMgr.GetLa("Common_Pop_NotEnoughGold"));
            return;
        }

        if (cost != 0)
        {
            RewardPopArgs args = ActorProUtils.GetRewardPopArgs("Repair", RewardType.Gold, -cost, false);
            if (args != null)
            {
                RewardPopManager.Instance.PlayPop(args, MapManager.Instance.GetWorldPosition(build.IsoPosition));
            }
        }
        // Logged as an "other" cost; HP is then set straight to HpMax.
        Model<WalletModel, WalletModelEvent>.Instance.Gold -= cost;
        Model<UserModel, UserModelEventType>.Instance.AddOtherCostLog (-cost);
        build.FixHp(build.ProVo.HpMax);
    }
    
    public void OnMouseRightUpAnyWhere()
    {}

    /// <summary>
    /// Releasing on the cursor's own cell repairs. Releasing anywhere else moves the cursor there
    /// and reselects the building under it. A cell with no node hides the cursor without moving it.
    /// </summary>
    public void OnMouseLeftUp()
    {
        var pos = MapManager.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
        var buildingPos = m_DraggingProxy.IsoPosition;
        if (buildingPos.Equals(pos))
        {
            Repair();
            m_IsDragging = false;
            return;
        }

        if (m_LastSelectBuild != null && m_LastSelectBuild.Lo.Type != BuildType.Cave && m_LastSelectBuild.Lo.Type != BuildType.Decorate)
        {
            m_LastSelectBuild.UpdateValidState();
            m_LastSelectBuild = null;
        }

        ANode node = Singleton<MapManager>.Instance.GetNode(pos);
        if (node == null)
        {
            m_DraggingProxy.gameObject.SetActive(false);
            m_IsDragging = false;
            return;
        }
        m_LastSelectBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(pos);
        if (m_LastSelectBuild != null && m_LastSelectBuild.Lo.Type != BuildType.Cave && m_LastSelectBuild.Lo.Type != BuildType.Decorate)
        {
            m_LastSelectBuild.OverlayColor = SelectColor;
        }
        m_DraggingProxy.IsoPosition = pos;
        m_DraggingProxy.UpdateOccupationRect();
        m_DraggingProxy.UpdateValidState();
        // Recording the centre at the end of a drag keeps Mouse mode until the camera moves.
        if (m_IsDragging)
        {
            m_ReleaseDragCenterPosition = MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            m_IsDragging = false;
        }
    }

    /// <summary>
    /// 在我任意处左键抬起
    /// </summary>
    public void OnMouseLeftUpAnyWhere()
    {
        if (m_IsDragging)
        {
            //插值动画过程中，点击摄像机拖拽，需要纠正一下拖拽的中点
            m_ReleaseDragCenterPosition = MapManager.Instance.GetIsoPositionFromMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
            m_IsDragging = false;
        }
    }

    /// <summary>
    /// A press on the cursor's cell starts a drag in Mouse mode.
    /// </summary>
    public void OnMouseLeftDown()
    {
        var pos = MapManager.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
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
    /// Interface version; the bool result is discarded.
    /// </summary>
    void IInputHandler.OnMouseLeftKeepDown() { OnMouseLeftKeepDown(); }

    public void OnMouseRightUp()
    {
        CancelDismantle();
    }

    public void OnMouseRightDown()
    {
    }

    public void OnMouseRightKeepDown()
    {
    }

    /// <summary>
    /// Undoes StartRepair: Common input, hidden cursor, restored highlight, shown actors and
    /// resumed updates. Resetting the last cell makes the next session's first update refresh.
    /// </summary>
    public void CancelDismantle()
    {
        InputManager.Instance.ChangeModel(InputType.Common);
        m_IsRunning = false;
        //交互输入取消建造
        if (m_DraggingProxy != null)
        {
            m_DraggingProxy.gameObject.SetActive(false);
        }
        if (m_LastSelectBuild != null)
        {
            m_LastSelectBuild.UpdateValidState();
            m_LastSelectBuild = null;
        }

        m_LastMoveIsoPosition = new Vector2Int(9999, 9999);
        MapManager.Instance.ShowActors();
        UpdateManager.Instance.Resume();
    }

    public string Name
    {
        get => m_RepairLo.Name;
    }

    /// <summary>
    /// Repair cost of the highlighted building by its level, or 0 when none is highlighted.
    /// </summary>
    public int Cost
    {
        get
        {
            if (m_LastSelectBuild != null)
            {
                return Model<BuildModel, BuildModelEventType>.Instance.GetRepairCost(m_LastSelectBuild.Level);
            }
            return 0;
        }
    }
}
