/*
 * Handles a left click in normal play. It casts a ray through the mouse point into the GameMap
 * layer. The hits are sorted so actors come before buildings and everything else, then by world y,
 * and the first hit that qualifies opens a panel. Actors open or refresh an actor panel only for
 * Risker actors. Buildings open an info panel chosen by whether their config produces anything and
 * by their type, or start an explore flow for caves on enabled tiles. If no hit consumes the click
 * and exploring is unlocked, a click on a locked or exploring map part opens its running battle
 * view or a panel to start exploring it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common;

public class CommonInputHandler : BaseInputHandler
{
    /// <summary>
    /// Tag priority for sorting hits: index 0 sorts first, and tags not listed get int.MaxValue and
    /// go last.
    /// </summary>
    private readonly string[] SortRule = new string[]{ActorTag.InputActor,BuildTag.InputBuild};
    /// <summary>
    /// Sorted hits from the latest click, rebuilt on every click that hits something.
    /// </summary>
    List<RaycastHit> m_HitList;
    public override void OnMouseLeftUp()
    {
        // The ray starts at the mouse's world point, runs along +z for 1000 units and hits only
        // the GameMap layer.
        RaycastHit[] workHit = Physics.RaycastAll(
            Singleton<MapManager>.Instance.Camera.ScreenToWorldPoint(Input.mousePosition), Vector3.forward, 1000f, LayerMask.GetMask("GameMap")
        );
        if (workHit.Length != 0)
        {
            m_HitList = workHit.ToList();
            // Example: an InputBuild hit at y 2 and an InputActor hit at y 5 sort actor first
            // (keys 0 and 1). Hits with the same key then sort by lower y first.
            m_HitList = m_HitList.OrderBy(e =>
            {
                int sortVal = System.Array.IndexOf(SortRule, e.transform.tag);
                if (sortVal >= 0)
                {
                    return sortVal;
                }

                return int.MaxValue;
            }).
            ThenBy(e =>
            {
               return e.transform.position.y;
            }).ToList();
            
            int n = m_HitList.Count;
            
            // Each case either returns, which ends the whole click including the area check below,
            // or breaks to try the next hit.
            for (int i = 0; i < n; ++i)
            {
                RaycastHit hit = m_HitList[i];
                string hitTag = hit.transform.tag;
                switch (hitTag)
                {
                    case ActorTag.InputActor:
                        InputColliderHandler actorItem = hit.transform.GetComponent<InputColliderHandler>();
                        if (actorItem != null)
                        {
                            IActor actor = Singleton<MapManager>.Instance.GetActor(actorItem.Id);
                            // Any non-Risker actor consumes the click without opening a panel;
                            // visitors also get a popup message.
                            if (actor.ActorType != ActorType.Risker)
                            {
                                if (actor.ActorType == ActorType.Visitor)
                                {
                                    Singleton<PopMgr>.Instance.Show("这个游客并不想公开自己的信息");
                                }

                                return;
                            }
                            else{
                                // An open ActorPanel is reused by switching its actor; otherwise a
                                // new one opens with the actor id.
                                if(Singleton<UIManager>
                                    .Instance.GetPanel(typeof(ActorPanel)) is ActorPanel panel){
                                    panel.ResetActor(actorItem.Id);
                                }
                                else
                                {
                                    Singleton<UIManager>
                                        .Instance.Open(typeof(ActorPanel), LayerType.PopPanel, new object[] {actorItem.Id});
                                }
                                return;
                            }
                        }
                        // Reached only when the collider has no InputColliderHandler, and the next
                        // hit is then tried.
                        break;
                    case BuildTag.InputBuild:
                        InputColliderHandler buildItem = hit.transform.GetComponent<InputColliderHandler>();
                        if (buildItem == null)
                        {
                            break;
                        }
                        BuildProxy buildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(buildItem.Id);
                        if (buildProxy == null)
                        {
                            break;
                        }

                        // Any building whose config lists products opens BuildInfoPanel, whatever
                        // its type.
                        if (buildProxy.Lo.Produces is not null && buildProxy.Lo.Produces.Count > 0)
                        {
                            switch (buildProxy.Lo.Type)
                            {
                                default:
                                    Singleton<UIManager>
                                        .Instance.Open(typeof(BuildInfoPanel), LayerType.PopPanel, new object[] {buildItem.Id});
                                    return;
                            }
                            
                        }
                        else
                        {
                            switch (buildProxy.Lo.Type)
                            {
                                // Recruit opens ImmigrantPanel without a building id. Home, Rally
                                // and Hotel pass the id and use the state layer.
                                case BuildType.Recruit:
                                    Singleton<UIManager>.Instance.Open(typeof(ImmigrantPanel), LayerType.PopPanel);
                                    return;
                                case BuildType.Home:
                                    Singleton<UIManager>.Instance.Open(typeof(HomeBuildInfoPanel), LayerType.StatePanel, new object[] {buildItem.Id});
                                    return;
                                case BuildType.Rally:
                                    Singleton<UIManager>.Instance.Open(typeof(RallyBuildInfoPanel), LayerType.StatePanel, new object[] {buildItem.Id});
                                    return;
                                case BuildType.Hotel:
                                    Singleton<UIManager>.Instance.Open(typeof(HotelBuildInfoPanel), LayerType.StatePanel, new object[] {buildItem.Id});
                                    return;
                                case BuildType.Cave:
                                    BuildProxy curBuildProxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(buildItem.Id);
                                    MapTile mapTile = Model<MapModel, MapModelEventType>.Instance.GetTile(curBuildProxy.IsoPosition.x, curBuildProxy.IsoPosition.y);
                                    // A cave whose tile part is not Enabled falls through, so a
                                    // later hit or the area check can handle the click.
                                    if (mapTile != null && mapTile.PartType == MapPartType.Enabled)
                                    {
                                        CaveVo item = Model<CaveModel, CaveModelEventType>.Instance.GetVo(curBuildProxy.Id);
                                        // An existing cave record opens its battle view. Otherwise
                                        // an explore panel collects fighters and reports back
                                        // through CaveSelectHandler with the building id.
                                        if (item is not null)
                                        {
                                            Singleton<UIManager>.Instance.Open(typeof(BattleViewePanel), LayerType.PopPanel,
                                                new object[] {item.ConfigVo.Index});
                                        }
                                        else
                                        {
                                            ExplorePanelArgs args = new ExplorePanelArgs();
                                            args.Title = "探索洞穴";
                                            args.Distance = Model<CaveModel, CaveModelEventType>.Instance.GetCurCaveDistance();
                                            args.Callback = CaveSelectHandler;
                                            args.CallbackArgs = curBuildProxy.Id;
                                            Singleton<UIManager>.Instance.Open(typeof(ExplorePanel), LayerType.PopPanel, new object[] { args });
                                        }
                                        return;
                                    }
                                    break;
                            }
                        }
                        // Other building types with no products do not consume the click.
                        break;
                    default:
                        break;
                }
            }
        }
        // Reached only when no hit returned. A null Content counts as unlocked; otherwise the
        // expression must evaluate to a bool true.
        GameSettingLO lo = GameSettingLO.Get("User_ExploreUnlock");
        if (lo.Content is null || (bool)Singleton<ExpressionManager>.Instance.Run(lo.Content))
        {
            // Unlike the raycast above, this step uses the iso tile under the mouse.
            Vector2Int curPosition = Singleton<MapManager>.Instance.GetIsoPositionFromMousePosition(Input.mousePosition);
            MapTile mapTile = Model<MapModel, MapModelEventType>.Instance.GetTile(curPosition.x, curPosition.y);
            if (mapTile != null)
            {
                Vector2Int parentPart = mapTile.TileVo.ParentPart;
                MapPartVo partVo = Model<MapModel, MapModelEventType>.Instance.GetMapPart(parentPart.x, parentPart.y);
                // Only Locked or Exploring parts react. The flow mirrors the cave case but uses
                // ExploreModel and passes the part itself as the callback argument.
                if (partVo.Type == MapPartType.Locked || partVo.Type == MapPartType.Exploring)
                {
                    ExploreVo vo = Model<ExploreModel, ExploreModelEventType>.Instance.GetExploreVo(partVo);
                    if (vo is not null)
                    {
                        Singleton<UIManager>.Instance.Open(typeof(BattleViewePanel), LayerType.PopPanel,
                            new object[] { vo.ConfigVo.Index });
                    }
                    else
                    {
                        ExplorePanelArgs args = new ExplorePanelArgs();
                        args.Title = "探索新区域";
                        args.Distance = Model<ExploreModel, ExploreModelEventType>.Instance.GetCurExploreDistance();
                        args.Callback = ExploreSelectHandler;
                        args.CallbackArgs = partVo;
                        Singleton<UIManager>.Instance.Open(typeof(ExplorePanel), LayerType.PopPanel, new object[] { args });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Called back by ExplorePanel. A null or empty fighter list starts nothing, and args must be
    /// the MapPartVo set above.
    /// </summary>
    void ExploreSelectHandler(List<long> fighters, object args)
    {
        if (fighters != null && fighters.Count > 0)
        {
            MapPartVo partVo = (MapPartVo)args;
            Model<ExploreModel, ExploreModelEventType>.Instance.CreateExploreBattle(partVo, fighters);
        }
    }
    /// <summary>
    /// args is the boxed long building id set in the cave case; unboxing it as any other type would
    /// throw.
    /// </summary>
    void CaveSelectHandler(List<long> fighters, object args)
    {
        if (fighters != null && fighters.Count > 0)
        {
            long buildId = (long)args;
            Model<CaveModel, CaveModelEventType>.Instance.CreateBattle(buildId, fighters);
        }
    }
}
