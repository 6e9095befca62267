/*
 * Runs a dismantle mode in which a preview icon follows the map cell under the screen centre. A
 * left click there either removes a building or, on an empty walkable cell, pays to turn the tile
 * back into buildable grass. StartDismantle creates the icon on first use, switches InputManager
 * to the DismantlePreview handler (this class) and pauses UpdateManager. CancelDismantle, reached
 * by a right click, undoes each of these steps. While the mode is active, InputManager forwards
 * OnUpdate and mouse events here, and OnUpdate keeps the last cell and the highlighted building
 * that later calls restore.
 */
using System.Collections.Generic;
using Map;
using UnityEngine;

public class DismantleManager : Singleton<DismantleManager>, IInputHandler
{
    /// <summary>
    /// Guards StartDismantle so a second call while active does not pause UpdateManager or switch
    /// input again.
    /// </summary>
    private bool m_IsDismantle;
    /// <summary>
    /// Cell seen by the last OnUpdate; reset to (9999, 9999) so the next OnUpdate treats the
    /// current cell as new and refreshes the icon.
    /// </summary>
    private Vector2Int m_LastMovePosition;
    /// <summary>
    /// Building under the cursor; if dismantlable it is tinted yellow, and its state is restored
    /// via UpdateValidState when the cursor leaves it or the mode ends.
    /// </summary>
    private BuildProxy m_LastSelectBuild;
    public void StartDismantle()
    {
        if (m_IsDismantle)
        {
            return;
        }
        m_IsDismantle = true;
        m_LastMovePosition = new Vector2Int(9999, 9999);
        Singleton<GameManager>.Instance.SetBuildingMenuState();
        // The icon and m_Cost are built once on first use; later sessions only reactivate the same
        // icon.
        if (m_DismantleIcon == null)
        {
            // m_Cost takes the BuildCost of the first config entry of type Dismantle; if there is
            // none it stays 0.
            foreach (var item in BuildConfigLO.Dictionary)
            {
                if (item.Value.Type == BuildType.Dismantle)
                {
                    m_Cost = item.Value.BuildCost;
                    break;
                }
            }
            m_DismantleIcon = Model<BuildModel, BuildModelEventType>.Instance.GetNewBuildProxy();
            m_DismantleIcon.gameObject.name = "PreviewDismantle";
            BuildVo buildvo = new BuildVo();
            buildvo.Id = -1;
            buildvo.BaseId = 100004;
            buildvo.IsoPosition = Vector2Int.zero;
            buildvo.Direction = DirectionType.RightDown;
            buildvo.IsPreview = true;
            m_DismantleIcon.UpdateInfo(buildvo);
            m_DismantleIcon.IsSelectBuild = true;
            Singleton<MapManager>.Instance.AddTempBuild(m_DismantleIcon.gameObject);
        }
        m_DismantleIcon.gameObject.SetActive(true);
        Singleton<InputManager>.Instance.ChangeModel(InputType.DismantlePreview);
        // Runs one update straight away so the icon jumps to the current cell instead of waiting
        // for the next frame.
        OnUpdate(0);
        Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild = m_DismantleIcon;
        Singleton<UpdateManager>.Instance.Pause();
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_DismantleIcon != null)
        {
            // The screen centre, not the pointer, serves as the cursor; OnMouseLeftUp uses the
            // same point, so a click acts on the highlighted cell.
            Vector3 mousePos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
            Vector2Int pos = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(mousePos);
            // Skips all work while the cell is unchanged; e.g. staying on (3, 5) for many frames
            // refreshes only once.
            if (Vector2Int.Distance(pos, m_LastMovePosition) <= 0)
            {
                return;
            }
            m_LastMovePosition = pos;
            // Off-map cells hide the icon and return early, leaving the previous highlight in
            // place.
            if (Singleton<MapManager>.Instance.GetNode(pos) == null)
            {
                m_DismantleIcon.gameObject.SetActive(false);
                return;
            }
            else
            {
                m_DismantleIcon.gameObject.SetActive(true);
            }
            m_DismantleIcon.IsoPosition = pos;
            m_DismantleIcon.UpdateOccupationRect();
            m_DismantleIcon.UpdateValidState();

            // Restores the previous building's look before picking a new one; only dismantlable
            // buildings were tinted.
            if (m_LastSelectBuild != null && m_LastSelectBuild.Lo.IsDismantle == true)
            {
                m_LastSelectBuild.UpdateValidState();
                m_LastSelectBuild = null;
            }
            // Holds whatever building stands at the cell, even one that cannot be dismantled; such
            // a building is left untinted.
            m_LastSelectBuild = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(pos);
            if (m_LastSelectBuild != null && m_LastSelectBuild.Lo.IsDismantle == true)
            {
                m_LastSelectBuild.OverlayColor = Color.yellow;
            }

        }

    }

    public virtual void OnMouseLeftUp()
    {
        Vector3 mousePos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
        Vector2Int pos = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(mousePos);
        BuildProxy build = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(pos);
        if (build != null)
        {
            // After a successful removal the building is gone, so the reference is dropped instead
            // of having its state restored later.
            if (DismantleBuild(build))
            {
                m_LastSelectBuild = null;
            }
        }
        else
        {
            ANode node = Singleton<MapManager>.Instance.GetNode(pos);
            // An empty cell is only cleared when its node is Walkable; it is then filled with
            // grass and marked Buildable.
            if (node != null && node.Type == AStarNodeState.Walkable)
            {
                if (Model<WalletModel, WalletModelEvent>.Instance.Gold < m_Cost)
                {
                    Singleton<PopMgr>.Instance.Show("金币不足,无法拆除!");
                    return;
                }
                Model<WalletModel, WalletModelEvent>.Instance.Gold -= m_DismantleIcon.Lo.BuildCost;
                Singleton<MapManager>.Instance.FillMapTile(pos, TileRuleType.Grass, AStarNodeState.Buildable);
                //重建寻路 重新计算寻路
                Singleton<MapManager>.Instance.UpdateActorAi();
            }
        }
    }
    /// <summary>
    /// 拆除指定建筑，成功返回true
    /// </summary>
    public bool DismantleBuild(BuildProxy build)
    {
        // Buildings whose config forbids dismantling are rejected with a message and cost nothing.
        if (build.Lo.IsDismantle == false)
        {
            Singleton<PopMgr>.Instance.Show("此处不能拆除!");
            return false;
        }
        // The cost of removing a building comes from BuildModel, separate from the m_Cost checked
        // for empty cells.
        int cost = Model<BuildModel, BuildModelEventType>.Instance.GetDismantleBuildCost();
        if (Model<WalletModel, WalletModelEvent>.Instance.Gold < cost)
        {
            Singleton<PopMgr>.Instance.Show("金币不足,无法拆除!");
            return false;
        }
        Model<WalletModel, WalletModelEvent>.Instance.Gold -= cost;
        // Gold is deducted first, then the building is removed by its Vo.Id.
        Model<BuildModel, BuildModelEventType>.Instance.RemoveBuild(build.Vo.Id);
        return true;
    }
    public virtual void OnMouseLeftDown() { }
    public virtual void OnMouseLeftKeepDown() { }

    public virtual void OnMouseRightUp()
    {
        CancelDismantle();
    }
    public virtual void OnMouseRightDown() { }
    public virtual void OnMouseRightKeepDown() { }

    /// <summary>
    /// Returns input to the Common handler, hides the icon, restores any highlighted building and
    /// resumes UpdateManager; it has no check on m_IsDismantle.
    /// </summary>
    public void CancelDismantle()
    {
        Model<BuildModel, BuildModelEventType>.Instance.PreviewBuild = null;
        Singleton<InputManager>.Instance.ChangeModel(InputType.Common);
        m_IsDismantle = false;
        if (m_DismantleIcon != null)
        {
            m_DismantleIcon.gameObject.SetActive(false);
        }
        if (m_LastSelectBuild != null)
        {
            m_LastSelectBuild.UpdateValidState();
            m_LastSelectBuild = null;
        }
        m_LastMovePosition = new Vector2Int(9999, 9999);
        Singleton<GameManager>.Instance.RecoverDefaultMenuState();
        Singleton<UpdateManager>.Instance.Resume();
    }


    /// <summary>
    /// Readable only after StartDismantle has created the icon.
    /// </summary>
    public string Name { get { return m_DismantleIcon.Lo.Name; } }

    public int Cost { get { return m_Cost; } }

    private int m_Cost;
    private BuildProxy m_DismantleIcon;
}
