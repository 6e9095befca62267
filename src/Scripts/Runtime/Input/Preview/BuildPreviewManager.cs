/*
 * Runs the building placement preview. PreviewBuild loads the chosen config, shows a reused
 * preview proxy, hides actors, pauses updates, switches input to BuildPreview and moves the
 * camera. OnUpdate moves the proxy to the tile under the screen centre and checks every tile of
 * its footprint. It tints the proxy and the shared selection renderer green or red and stores the
 * result in m_IsValid. A left click on a valid spot pays the cost, creates a real building from a
 * copy of the preview's data, then ends the preview. DoRotate flips the direction, and a right
 * click or CancelPreview reverses what PreviewBuild set.
 */
using UnityEngine;
using DG.Tweening;
using Map;

public class BuildPreviewManager : Singleton<BuildPreviewManager>,IInputHandler
{
    /// <summary>
    /// Preview proxy, created once and reused; PreviewBuild refreshes its data for each new id.
    /// </summary>
    private BuildProxy m_SelectBuild;
    private Vector2Int m_LastMovePosition;

    private bool m_IsBuilding = false;
    private BuildConfigLO m_BuildLo;

    /// <summary>
    /// Result of the last footprint check; OnMouseLeftUp builds only when this is true.
    /// </summary>
    private bool m_IsValid;

    public void PreviewBuild(int id)
    {
        // A second call while previewing is ignored, even with a different id.
        if (m_IsBuilding)
        {
            return;
        }

        // Far-off value, so the first OnUpdate never matches it and always refreshes.
        m_LastMovePosition = new Vector2Int(9999,9999);
        Singleton<GameManager>.Instance.SetBuildingMenuState();
        m_IsBuilding = true;
        m_BuildLo = BuildConfigLO.Get(id);
        if (m_SelectBuild == null)
        {
            m_SelectBuild = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
        }
        m_SelectBuild.gameObject.SetActive(true);
        m_SelectBuild.gameObject.name = "PreviewBuild";
        m_SelectBuild.UpdateInfo(new BuildVo
            {
                Id = -1,
                BaseId = id,
                IsoPosition = Vector2Int.zero,
                Direction = DirectionType.RightDown,
                IsPreview = true,
            }
        );
        m_SelectBuild.IsSelectBuild = true;
        m_SelectBuild.IsShowAffectArea = true;
        Singleton<MapManager>.Instance.AddTempBuild(m_SelectBuild.gameObject);
        Singleton<MapManager>.Instance.HideActors();
        Singleton<UpdateManager>.Instance.Pause();
        Singleton<InputManager>.Instance.ChangeModel(InputType.BuildPreview);
        Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild = m_SelectBuild;
        
        Vector3 m_ScreenPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        Vector2Int m_Position = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(m_ScreenPos);
        // The camera moves to the world point of the tile MapManager picks from the centre tile,
        // and OnUpdate then places the preview there.
        Vector2Int m_HasBuildPos = Singleton<MapManager>.Instance.GetHasBuildIsoPosition(m_Position);
        Vector3 m_Pos = Singleton<MapManager>.Instance.GetWorldPosition(m_HasBuildPos);
        Singleton<CameraManager>.Instance.SetPositionTo(m_Pos.x, m_Pos.y);
        OnUpdate(0f);
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_SelectBuild != null)
        {
            Vector3 screenPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            Vector2Int position = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(screenPos);
            // Skips all work while the centre tile is unchanged.
            if (Vector2Int.Distance(position, m_LastMovePosition) <= 0)
            {
                return;
            }
            m_LastMovePosition = position;
            ANode node = Singleton<MapManager>.Instance.GetNode(position);
            if (node is null)
            {
                m_SelectBuild.gameObject.SetActive(false);
                return;
            }
            else
            {
                m_SelectBuild.gameObject.SetActive(true);
            }
            m_SelectBuild.IsoPosition = position;
            m_SelectBuild.UpdateOccupationRect();
            m_SelectBuild.UpdateValidState();

            bool m_Valid = true;
            // Every tile in the occupation rect must exist and be Buildable. Example: rect x 2, y
            // 3, width 2, height 1 checks (2,3) and (3,3).
            RectInt rect = m_SelectBuild.OccupationRect();
            int l = rect.x;
            int r = rect.x + rect.width;
            int b = rect.y;
            int t = rect.y + rect.height;
            // m_Valid in this condition stops the outer loop once the inner loop finds a bad tile.
            for (int i = l; i < r && m_Valid; ++i)
            {
                for (int j = b; j < t; ++j)
                {
                    node = Singleton<MapManager>.Instance.GetNode(i, j);
                    if (node is null || node.Type != AStarNodeState.Buildable)
                    {
                        m_Valid = false;
                        break;
                    }
                }
            }

            m_IsValid = m_Valid;
            Color color = m_IsValid ? new Color(0.0f,1.0f,0.0f) : new Color(1.0f, 0.0f, 0.0f);

            m_SelectBuild.OverlayColor = color;
            Model<BuildModel, BuildModelEventType>.Instance.BuildSelectRender.color = color;
        }
    }
    public void DoRotate()
    {
        if (m_SelectBuild != null)
        {
            m_SelectBuild.Direction = m_SelectBuild.Direction ==
                                    DirectionType.RightDown ? DirectionType.LeftUp : DirectionType.RightDown;
        }
    }
    
    
    public void OnMouseLeftUp()
    {
        if (m_SelectBuild != null && m_IsValid)
        {
            // Without enough gold a popup is shown and the preview stays open.
            if(Model<WalletModel, WalletModelEvent>.Instance.Gold >= m_SelectBuild.Lo.BuildCost ){
                Model<WalletModel, WalletModelEvent>.Instance.Gold -= m_SelectBuild.Lo.BuildCost;
                Model<UserModel, UserModelEventType>.Instance.AddBuildCostLog(-m_SelectBuild.Lo.BuildCost);
                // Works on a copy so the preview proxy's own data is left as it is.
                BuildVo vo = m_SelectBuild.Vo.Clone<BuildVo>();
                BuildConfigLO lo = BuildConfigLO.Get(vo.BaseId);
                // A building whose config lists products starts on its first product as its job.
                if (lo.Produces is not null && lo.Produces.Count > 0)
                {
                    vo.JobTask = lo.Produces[0];
                }

                vo.IsoPosition = m_SelectBuild.IsoPosition;
                // A new id from SystemModel, keyed by the build model's name, replaces the
                // preview's -1.
                vo.Id = Model<SystemModel, BaseModelEvent>.Instance.GetId(Model<BuildModel, BuildModelEventType>.Instance.ModelName);
                vo.Direction = m_SelectBuild.Direction;
                vo.IsPreview = false;
                Model<BuildModel, BuildModelEventType>.Instance.CreateBuild(vo);
                // A successful placement ends the preview; another build needs a new PreviewBuild
                // call.
                CancelPreview();
            }
            else{
                Singleton<PopMgr>.Instance.Show("金币不足,无法建造!");
            }
        }
    }
    public void OnMouseLeftDown()
    {
    }

    public void OnMouseLeftKeepDown()
    {
    }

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
    /// Reverses PreviewBuild's changes and clears m_IsBuilding so a new preview can start.
    /// </summary>
    public void CancelPreview()
    {
        Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild = null;
        Singleton<InputManager>.Instance.ChangeModel(InputType.Common);
        Singleton<MapManager>.Instance.ShowActors();
        Singleton<UpdateManager>.Instance.Resume();
        if (m_SelectBuild != null)
        {
            m_SelectBuild.gameObject.SetActive(false);
            m_SelectBuild.IsShowAffectArea = false;
        }

        Model<BuildModel, BuildModelEventType>.Instance.BuildSelectRender.color = Color.white;
        m_IsBuilding = false;
        m_LastMovePosition = new Vector2Int(9999,9999);
        Singleton<GameManager>.Instance.RecoverDefaultMenuState();
    }

    /// <summary>
    /// Needs a PreviewBuild call first; before that m_BuildLo is null.
    /// </summary>
    public string Name { get { return m_BuildLo.Name; } }

    public int Cost { get { return m_BuildLo.BuildCost; } }
}
