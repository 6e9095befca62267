/*
 * Runs a road-laying mode. StartBuildRoad switches input to road preview, pauses updates and shows
 * one reused preview proxy. While the mode is active, OnUpdate moves that proxy to the tile under
 * the screen centre, hides it off the node grid, and tints it white on buildable tiles or red
 * otherwise. A left click pays gold and turns the centre tile into a walkable road tile, and the
 * mode keeps running so more roads can be laid. A right click calls CancelBuildRoad, which
 * reverses the changes StartBuildRoad made.
 */
using UnityEngine;
using Map;

public class BuildRoadManager : Singleton<BuildRoadManager>, IInputHandler
{
    /// <summary>
    /// Guards StartBuildRoad against re-entry; only CancelBuildRoad clears it.
    /// </summary>
    private bool m_IsBuildRoad;
    /// <summary>
    /// Last tile OnUpdate handled. It is reset to a far-off value so the next OnUpdate always sees
    /// movement and refreshes the preview.
    /// </summary>
    private Vector2Int m_LastMovePosition;

    /// <summary>
    /// Preview proxy, created on the first start and reused afterwards; cancelling hides it rather
    /// than destroying it.
    /// </summary>
    private BuildProxy m_RoadIcon;
    /// <summary>
    /// Cost of the first Road entry found in BuildConfigLO. It is read once, when the proxy is
    /// created, and used for the gold check.
    /// </summary>
    private int m_Cost;

    public void StartBuildRoad()
    {
        if (m_IsBuildRoad)
        {
            return;
        }
        m_IsBuildRoad = true;
        m_LastMovePosition = new Vector2Int(9999,9999);
        Singleton<GameManager>.Instance.SetBuildingMenuState();

        if (m_RoadIcon == null)
        {
            // Dictionary iteration order decides which entry is used if several have the Road
            // type.
            foreach (var item in BuildConfigLO.Dictionary)
            {
                if (item.Value.Type == BuildType.Road)
                {
                    m_Cost = item.Value.BuildCost;
                    break;
                }
            }
            
            m_RoadIcon = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
            m_RoadIcon.gameObject.name = "PreviewRoad";
            // The preview takes a fixed config id and is flagged as a preview so it is not a real
            // building.
            m_RoadIcon.UpdateInfo(new BuildVo
            {
                Id = -1,
                BaseId = 100003,
                IsoPosition = Vector2Int.zero,
                Direction = DirectionType.RightDown,
                IsPreview = true,
            });
        }
        m_RoadIcon.gameObject.SetActive(true);
        Singleton<MapManager>.Instance.AddTempBuild(m_RoadIcon.gameObject);
        Singleton<InputManager>.Instance.ChangeModel(InputType.RoadPreview);
        // Places the preview at once, since the far-off m_LastMovePosition forces a full refresh.
        OnUpdate(0f);
        Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild = m_RoadIcon;
        // Game updates stay paused until CancelBuildRoad resumes them.
        Singleton<UpdateManager>.Instance.Pause();
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_RoadIcon == null)
        {
            return;
        }
        
        if (m_RoadIcon != null)
        {
            Vector3 screenPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            Vector2Int position = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(screenPos);
            // The distance is zero only when the tile is unchanged, so frames spent over one tile
            // skip the node lookup.
            if (Vector2Int.Distance(position, m_LastMovePosition) <= 0)
            {
                return;
            }
            m_LastMovePosition = position;
            ANode node = Singleton<MapManager>.Instance.GetNode(position);
            // A null node means the screen centre lies outside the node grid.
            if (node is null)
            {
                m_RoadIcon.gameObject.SetActive(false);
                return;
            }
            else
            {
                m_RoadIcon.gameObject.SetActive(true);
            }

            m_RoadIcon.IsoPosition = position;
            m_RoadIcon.UpdateOccupationRect();
            m_RoadIcon.UpdateValidState();

            if (node.Type == AStarNodeState.Buildable)
            {
                m_RoadIcon.OverlayColor = Color.white;
            }
            else
            {
                m_RoadIcon.OverlayColor = Color.red;
            }
        }
    }
   
    
    public virtual void OnMouseLeftUp()
    {
        if (m_RoadIcon != null)
        {
            Vector3 screenPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            // Placement uses the screen centre, not the mouse, so it matches the tile the preview
            // shows.
            Vector2Int position = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(screenPos);
            ANode node = Singleton<MapManager>.Instance.GetNode(position);
            if (node != null && node.Type == AStarNodeState.Buildable)
            {
                // Without enough gold a popup is shown and the tile stays unchanged.
                if (Model<WalletModel, WalletModelEvent>.Instance.Gold < m_Cost)
                {
                    Singleton<PopMgr>.Instance.Show("金币不足,无法建造!");
                    return;
                }
                Model<WalletModel, WalletModelEvent>.Instance.Gold -= m_RoadIcon.Lo.BuildCost;
                Model<UserModel, UserModelEventType>.Instance.AddBuildCostLog(-m_RoadIcon.Lo.BuildCost);
                // The mode stays active after a successful placement; only a right click ends it.
                Singleton<MapManager>.Instance.FillMapTile(position, TileRuleType.Road, AStarNodeState.Walkable);
            }
        }
    }
    public virtual void OnMouseLeftDown()
    {
    }

    public virtual void OnMouseLeftKeepDown()
    {
    }

    public virtual void OnMouseRightUp()
    {
        CancelBuildRoad();
    }

    public virtual void OnMouseRightDown()
    {
    }

    public virtual void OnMouseRightKeepDown()
    {
    }

    /// <summary>
    /// Undoes StartBuildRoad's steps. It also runs before any start, because the proxy is
    /// null-checked.
    /// </summary>
    public void CancelBuildRoad()
    {
        Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild = null;
        Singleton<InputManager>.Instance.ChangeModel(InputType.Common);
        m_IsBuildRoad = false;

        if (m_RoadIcon != null)
        {
            m_RoadIcon.gameObject.SetActive(false);
        }
        
        m_LastMovePosition = new Vector2Int(9999,9999);
        Singleton<GameManager>.Instance.RecoverDefaultMenuState();
        Singleton<UpdateManager>.Instance.Resume();
    }

    /// <summary>
    /// Needs StartBuildRoad to have run once; before that m_RoadIcon is null.
    /// </summary>
    public string Name { get { return m_RoadIcon.Lo.Name; } }

    /// <summary>
    /// Stays zero until the first StartBuildRoad, or if no Road config exists.
    /// </summary>
    public int Cost { get { return m_Cost; } }
}
