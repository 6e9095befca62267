/*
 * Exposes game state to a string expression language. Init registers named callbacks on a single
 * ExpressionParser, and Run or CheckCondition evaluate condition text that calls those callbacks
 * by name. Each callback receives its arguments as objects and reads them back through ToString.
 * It parses them into ints, floats, enum values or type names. It then queries a model, a UI panel
 * or the camera singleton and returns the answer boxed, or null for actions. Init must run before
 * any evaluation, because Run and CheckCondition use the parser without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpressionManager : Singleton<ExpressionManager>
{
    private ExpressionParser m_ExpParser;

    public void Init()
    {
        // The guard keeps the first parser on repeated Init calls, so the same names are not
        // registered twice.
        if (m_ExpParser == null)
        {
            m_ExpParser = new ExpressionParser();
            // Each string is the identifier that condition text uses; renaming a method leaves it
            // unchanged, but changing a string breaks any condition text that uses the old name.
            m_ExpParser.AddFunction("IsUIOpen", IsUIOpen);
            m_ExpParser.AddFunction("CloseUi", CloseUi);
            m_ExpParser.AddFunction("GetUiElm", GetUiElm);
            m_ExpParser.AddFunction("IsCameraToBuild", IsCameraToBuild);
            m_ExpParser.AddFunction("IsCameraZoom", IsCameraZoom);
            m_ExpParser.AddFunction("MoveCameraToBuild", MoveCameraToBuild);
            m_ExpParser.AddFunction("ZoomCameraTo", ZoomCameraTo);
            m_ExpParser.AddFunction("IsStoryFinished", IsStoryFinished);
            m_ExpParser.AddFunction("IsWithoutPopUi", IsWithoutPopUi);
            m_ExpParser.AddFunction("GetBuildInMap", GetBuildInMap);
            m_ExpParser.AddFunction("GetBuildAmount", GetBuildAmount);
            m_ExpParser.AddFunction("IsBuildPreviewTag", IsBuildPreviewTag);
            m_ExpParser.AddFunction("GetBuildPreviewTag", GetBuildPreviewTag);
            m_ExpParser.AddFunction("GetBuildFromPreviewPanel", GetBuildFromPreviewPanel);
            m_ExpParser.AddFunction("IsBuildingModel", IsBuildingModel);
            m_ExpParser.AddFunction("IsInputModel", IsInputModel);
            m_ExpParser.AddFunction("IsSelectAnyWorkerFromSelectPanel", IsSelectAnyWorkerFromSelectPanel);
            m_ExpParser.AddFunction("IsSelectBuildHasAssignWorker", IsSelectBuildHasAssignWorker);
            m_ExpParser.AddFunction("IsAssignWorkFromAnyBuildType", IsAssignWorkFromAnyBuildType);
            m_ExpParser.AddFunction("GetAnyUnSelectWorkerFromSelectPanel", GetAnyUnSelectWorkerFromSelectPanel);
            m_ExpParser.AddFunction("IsTaskFinished", IsTaskFinished);
            m_ExpParser.AddFunction("IsResearchPanelPageTag", IsResearchPanelPageTag);
            m_ExpParser.AddFunction("GetResearchPanelPageTag", GetResearchPanelPageTag);
            m_ExpParser.AddFunction("GetResearchItemBtn", GetResearchItemBtn);
            m_ExpParser.AddFunction("IsResearching", IsResearching);
            m_ExpParser.AddFunction("GetLockMapPartCenter", GetLockMapPartCenter);
            m_ExpParser.AddFunction("MoveCameraToLockMapPartCenter", MoveCameraToLockMapPartCenter);
            m_ExpParser.AddFunction("IsCameraMoveToLockMapPartCenter", IsCameraMoveToLockMapPartCenter);
            m_ExpParser.AddFunction("IsTransition", IsTransition);
            m_ExpParser.AddFunction("HasAnyExploringTask", HasAnyExploringTask);
            m_ExpParser.AddFunction("GetCaveExploreCount", GetCaveExploreCount);
            m_ExpParser.AddFunction("HasAnyCaveTask", HasAnyCaveTask);
            m_ExpParser.AddFunction("HasAnyTownBattleTask", HasAnyTownBattleTask);
            m_ExpParser.AddFunction("GetUnlockTownAmount", GetUnlockTownAmount);
            m_ExpParser.AddFunction("GetCurResidentAmount", GetCurResidentAmount);
            m_ExpParser.AddFunction("AnyResidentHasHome", AnyResidentHasHome);
            m_ExpParser.AddFunction("GetWildEnemyAmount", GetWildEnemyAmount);
            m_ExpParser.AddFunction("GetMapEnablePartAmount", GetMapEnablePartAmount);
            m_ExpParser.AddFunction("GetWildEnemyKillWave", GetWildEnemyKillWave);
            m_ExpParser.AddFunction("HasResearch", HasResearch);
            m_ExpParser.AddFunction("IsBuildUnlock", IsBuildUnlock);
        }
    }

    public object Run(string condition)
    {
        // Null or empty text evaluates to null without touching the parser.
        if (string.IsNullOrEmpty(condition))
        {
            return null;
        }
        return m_ExpParser.Run(condition, false);
    }

    public bool CheckCondition(string condition)
    {
        if (string.IsNullOrEmpty(condition))
        {
            return false;
        }
        // The result is unboxed to bool, so a condition that yields a number, a GameObject or null
        // throws instead of returning false; only empty text returns false directly.
        return (bool)m_ExpParser.Run(condition, false);
    }

    private object IsUIOpen(object[] args)
    {
        // Type.GetType with a name that is not assembly-qualified finds only types in the calling
        // assembly or the core library; an unknown name gives null.
        string dstType = args[0].ToString();
        Type uiType = Type.GetType(dstType);
        return Singleton<UIManager>.Instance.IsPrepare(uiType);
    }

    private object CloseUi(object[] args)
    {
        string panelType = args[0].ToString();
        Type uiType = Type.GetType(panelType);
        // Actions return null; only their side effect matters.
        Singleton<UIManager>.Instance.Close(uiType);
        return null;
    }

    private object GetUiElm(object[] args)
    {
        string panelType = args[0].ToString();
        // The second argument is the element key passed to the panel's GetElm; null comes back
        // when the panel is not found.
        string uiKey = args[1].ToString();
        Type uiType = Type.GetType(panelType);
        IPanel panel = Singleton<UIManager>.Instance.GetPanel(uiType);
        if (panel != null)
        {
            return panel.GetElm(uiKey);
        }
        return null;
    }

    private object IsCameraToBuild(object[] args)
    {
        // The config id is mapped to its build type, and only the first build of that type is
        // checked; with no such build the answer is false.
        int cfgId = int.Parse(args[0].ToString());
        Map.BuildConfigLO cfg = Map.BuildConfigLO.Get(cfgId);
        List<BuildProxy> builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(cfg.Type);
        if (builds != null && builds.Count > 0)
        {
            var proxy = builds[0];
            return Singleton<CameraManager>.Instance.IsPosition(proxy.Position);
        }
        return false;
    }

    private object IsCameraZoom(object[] args)
    {
        // float.Parse uses the current culture, so the decimal separator in the text must match
        // it.
        float dst = float.Parse(args[0].ToString());
        return Singleton<CameraManager>.Instance.IsZoom(dst);
    }

    private object MoveCameraToBuild(object[] args)
    {
        // While the camera reports a transition nothing is started, so evaluating this repeatedly
        // does not issue a new move on top of one already running.
        if (Singleton<CameraManager>.Instance.IsTransition)
        {
            return null;
        }
        int cfgId = int.Parse(args[0].ToString());
        float duration = float.Parse(args[1].ToString());
        Map.BuildConfigLO cfg = Map.BuildConfigLO.Get(cfgId);
        List<BuildProxy> builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(cfg.Type);
        if (builds != null && builds.Count > 0)
        {
            var proxy = builds[0];
            // The camera moves to the first build of the configured type over the given duration;
            // if no such build exists, nothing happens.
            Singleton<CameraManager>.Instance.TransitionTo(duration, proxy.Position.x, proxy.Position.y);
        }
        return null;
    }

    private object ZoomCameraTo(object[] args)
    {
        // Same guard as MoveCameraToBuild: no zoom is requested during a transition.
        if (Singleton<CameraManager>.Instance.IsTransition)
        {
            return null;
        }
        float dst = float.Parse(args[0].ToString());
        Singleton<CameraManager>.Instance.SetZoomTo(dst);
        return null;
    }

    private object IsStoryFinished(object[] args)
    {
        int storyId = int.Parse(args[0].ToString());
        return Model<GuideModel, GuideModelEventType>.Instance.IsStoryFinished(storyId);
    }

    private object IsWithoutPopUi(object[] args)
    {
        return Singleton<UIManager>.Instance.IsWithoutPopUi();
    }

    private object GetBuildInMap(object[] args)
    {
        int cfgId = int.Parse(args[0].ToString());
        Map.BuildConfigLO cfg = Map.BuildConfigLO.Get(cfgId);
        // Only the first build of the configured type is returned, as its GameObject; null when
        // none exists.
        List<BuildProxy> builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(cfg.Type);
        if (builds != null && builds.Count > 0)
        {
            var proxy = builds[0];
            return proxy.gameObject;
        }
        return null;
    }

    private object IsBuildPreviewTag(object[] args)
    {
        BuildPreviewPanel panel = Singleton<UIManager>.Instance.GetPanel<BuildPreviewPanel>();
        if (panel != null)
        {
            string tag = args[0].ToString();
            // Enum.Parse needs an exact, case-sensitive BuildPageType name or numeric text, and
            // throws on anything else.
            BuildPageType type = (BuildPageType)Enum.Parse(typeof(BuildPageType), tag);
            return panel.IsTag(type);
        }
        return false;
    }

    private object GetBuildPreviewTag(object[] args)
    {
        BuildPreviewPanel panel = Singleton<UIManager>.Instance.GetPanel<BuildPreviewPanel>();
        if (panel != null)
        {
            string tag = args[0].ToString();
            BuildPageType type = (BuildPageType)Enum.Parse(typeof(BuildPageType), tag);
            // Returns the panel's page tag element, or null when the build preview panel is not
            // available.
            return panel.GetPagTag(type);
        }
        return null;
    }

    private object GetBuildFromPreviewPanel(object[] args)
    {
        BuildPreviewPanel panel = Singleton<UIManager>.Instance.GetPanel<BuildPreviewPanel>();
        if (panel != null)
        {
            int cfgId = int.Parse(args[0].ToString());
            return panel.GetBuild(cfgId);
        }
        return null;
    }

    private object IsBuildingModel(object[] args)
    {
        // Any input type other than Common counts as building mode.
        if (Singleton<InputManager>.Instance.Type != InputType.Common)
        {
            return true;
        }
        return false;
    }

    private object IsInputModel(object[] args)
    {
        string type = args[0].ToString();
        InputType inputType = (InputType)Enum.Parse(typeof(InputType), type);
        return Singleton<InputManager>.Instance.Type == inputType;
    }

    private object GetBuildAmount(object[] args)
    {
        int cfgId = int.Parse(args[0].ToString());
        // The count comes straight from BuildModel for the config id, without the config-to-type
        // lookup the other build callbacks use.
        return Model<BuildModel, BuildModelEventType>.Instance.GetBuildAmount(cfgId);
    }

    private object IsSelectBuildHasAssignWorker(object[] args)
    {
        BuildInfoPanel panel = Singleton<UIManager>.Instance.GetPanel<BuildInfoPanel>();
        if (panel != null)
        {
            // False when BuildInfoPanel is not available.
            return panel.IsAssignWorker();
        }
        return false;
    }

    private object IsSelectAnyWorkerFromSelectPanel(object[] args)
    {
        WorkerSelectPanel panel = Singleton<UIManager>.Instance.GetPanel<WorkerSelectPanel>();
        if (panel != null)
        {
            return panel.IsSelectAnyWorker();
        }
        return false;
    }

    private object GetAnyUnSelectWorkerFromSelectPanel(object[] args)
    {
        WorkerSelectPanel panel = Singleton<UIManager>.Instance.GetPanel<WorkerSelectPanel>();
        if (panel != null)
        {
            // Returns the panel's unselected worker object, or null when WorkerSelectPanel is not
            // available.
            return panel.GetAnyUnSelectWorker();
        }
        return null;
    }

    private object IsAssignWorkFromAnyBuildType(object[] args)
    {
        int cfgId = int.Parse(args[0].ToString());
        Map.BuildConfigLO cfg = Map.BuildConfigLO.Get(cfgId);
        List<BuildProxy> builds = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(cfg.Type);
        // Only the first build of the type is tested; true when its BindWorker is greater than
        // zero, false when no build of that type exists.
        if (builds != null && builds.Count > 0 && builds[0].BindWorker > 0)
        {
            return true;
        }
        return false;
    }

    private object IsTaskFinished(object[] args)
    {
        int taskId = int.Parse(args[0].ToString());
        return Model<TaskModel, TaskModelEvent>.Instance.IsFinished(taskId);
    }

    private object IsResearchPanelPageTag(object[] args)
    {
        ResearchPanel panel = Singleton<UIManager>.Instance.GetPanel<ResearchPanel>();
        if (panel != null)
        {
            // The panel is checked first, so a missing panel returns false without parsing; the
            // tag text must be an exact ResearchPageType name.
            ResearchPageType type = (ResearchPageType)System.Enum.Parse(typeof(ResearchPageType), args[0].ToString());
            return panel.IsTag(type);
        }
        return false;
    }

    private object GetResearchPanelPageTag(object[] args)
    {
        ResearchPanel panel = Singleton<UIManager>.Instance.GetPanel<ResearchPanel>();
        if (panel != null)
        {
            ResearchPageType type = (ResearchPageType)System.Enum.Parse(typeof(ResearchPageType), args[0].ToString());
            return panel.GetTagElm(type);
        }
        return null;
    }

    private object GetResearchItemBtn(object[] args)
    {
        ResearchPanel panel = Singleton<UIManager>.Instance.GetPanel<ResearchPanel>();
        if (panel != null)
        {
            int cfgId = int.Parse(args[0].ToString());
            // Returns the panel's button for the research config id, or null when the panel is not
            // available.
            return panel.GetResearchItemBtn(cfgId);
        }
        return null;
    }

    private object IsResearching(object[] args)
    {
        int cfgId = int.Parse(args[0].ToString());
        return Model<ResearchModel, ResearchModelEventType>.Instance.IsResearching(cfgId);
    }

    private object IsTransition(object[] args)
    {
        // This is the same flag that makes MoveCameraToBuild and ZoomCameraTo return without
        // acting.
        return Singleton<CameraManager>.Instance.IsTransition;
    }

    private object HasAnyExploringTask(object[] args)
    {
        return Model<ExploreModel, ExploreModelEventType>.Instance.HasAnyExploringTask();
    }

    private object GetCaveExploreCount(object[] args)
    {
        return Model<CaveModel, CaveModelEventType>.Instance.ExploreCount;
    }

    private object HasAnyCaveTask(object[] args)
    {
        return Model<CaveModel, CaveModelEventType>.Instance.HasAnyCaveTask();
    }

    private object HasAnyTownBattleTask(object[] args)
    {
        return Model<VisitorModel, VisitorModelEventType>.Instance.HasAnyBattleTask();
    }

    private object GetUnlockTownAmount(object[] args)
    {
        return Model<VisitorModel, VisitorModelEventType>.Instance.GetUnlockTownAmount();
    }

    private object GetLockMapPartCenter(object[] args)
    {
        // Only the first locked map part is used, and its rect centre is truncated to whole cells;
        // e.g. a centre of (10.5, 7.5) becomes cell (10, 7).
        List<MapPartVo> partVos = Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked);
        if (partVos != null && partVos.Count > 0)
        {
            Vector2 center = partVos[0].PartRect.center;
            Vector2Int pos = new Vector2Int((int)center.x, (int)center.y);
            var target = Model<MapModel, MapModelEventType>.Instance.GetTile(pos.x, pos.y);
            if (target != null)
            {
                // Returns the tile's GameObject; null when there is no locked part or no tile at
                // that cell.
                return target.gameObject;
            }
        }
        return null;
    }

    private object MoveCameraToLockMapPartCenter(object[] args)
    {
        List<MapPartVo> partVos = Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked);
        if (partVos != null && partVos.Count > 0)
        {
            Vector2 center = partVos[0].PartRect.center;
            Vector2Int pos = new Vector2Int((int)center.x, (int)center.y);
            // Uses the same truncated centre cell as GetLockMapPartCenter, converted to a world
            // position by MapManager; it calls SetPositionTo directly, with no transition guard.
            var target = Singleton<MapManager>.Instance.GetWorldPosition(pos);
            Singleton<CameraManager>.Instance.SetPositionTo(target.x, target.y);
        }
        return null;
    }

    private object IsCameraMoveToLockMapPartCenter(object[] args)
    {
        List<MapPartVo> partVos = Model<MapModel, MapModelEventType>.Instance.GetMapParts(MapPartType.Locked);
        if (partVos != null && partVos.Count > 0)
        {
            Vector2 center = partVos[0].PartRect.center;
            Vector2Int pos = new Vector2Int((int)center.x, (int)center.y);
            var target = Singleton<MapManager>.Instance.GetWorldPosition(pos);
            // Compares against the same world position that MoveCameraToLockMapPartCenter targets,
            // so the two must derive the centre cell the same way; false when there is no locked
            // part.
            return Singleton<CameraManager>.Instance.IsPosition(target);
        }
        return false;
    }

    private object GetCurResidentAmount(object[] args)
    {
        return Model<RiskerModel, RiskerModelEvent>.Instance.ResidentAmount;
    }

    private object GetWildEnemyAmount(object[] args)
    {
        return Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetWildEnemyAmount();
    }

    private object AnyResidentHasHome(object[] args)
    {
        // Scans resident ids in order and stops at the first record with a positive Home; ids
        // without a record are skipped.
        List<long> ids = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();
        if (ids != null && ids.Count > 0)
        {
            int len = ids.Count;
            for (int i = 0; i < len; i++)
            {
                RiskerVo vo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(ids[i]);
                if (vo != null && vo.Home > 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private object GetMapEnablePartAmount(object[] args)
    {
        return Singleton<MapManager>.Instance.MapPartEnableAmount;
    }

    private object GetWildEnemyKillWave(object[] args)
    {
        return Model<WildEnemyModel, WildEnemyModelEvent>.Instance.GetKillWave();
    }

    private object HasResearch(object[] args)
    {
        int researchId = int.Parse(args[0].ToString());
        // The research id is parsed and checked against ResearchModel's unlocked research.
        return Model<ResearchModel, ResearchModelEventType>.Instance.IsUnlockResearch(researchId);
    }

    private object IsBuildUnlock(object[] args)
    {
        int cfgId = int.Parse(args[0].ToString());
        return Model<BuildModel, BuildModelEventType>.Instance.IsUnlockBuild(cfgId);
    }
}
