/*
 * Shows the details of one home building: it builds a pooled preview of the building and fills the
 * name, upkeep, description, work area and tax texts. It also shows the worker bound to the
 * building, or an add-worker icon when there is none. Open stores the build id and fetches its
 * proxy, then Refresh fills everything. AddEvent hooks build removal and the proxy's
 * worker-binding updates, so the worker slot redraws itself. Picking a worker closes this panel
 * and opens the worker selection panel; its callback assigns or releases the worker and reopens
 * this panel if it is not open. Close returns both pooled skins and drops the proxy.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HomeBuildInfoPanel:Panel
{
    /// <summary>
    /// Kept apart from m_Proxy: Close nulls m_Proxy but this id survives it, so the removal check
    /// and SelectCallback can look the build up again by id.
    /// </summary>
    private long m_BuildId;
	private BuildProxy m_Proxy;
	private BuildSkin m_BuildSkin;
	private Transform m_BuildSkinContainer;
	private Transform m_ActorContainer;
	private Text m_TitleText;
	private Text m_BuildDescText;
	private Text m_ActorNameText;
	private Text m_ActorLevelText;
    private Canvas m_ActorLevelTextCanvas;
    private Text m_MaintainValueText;
    private Text m_WorkAreaText;
    private Text m_TaxValueText;
    private ResidentActorSkin m_ActorSkin;
	private GameObject m_AddWorkerImage;
	private GameButton m_SelectActorBtn;
	private GameObject m_CloseBtn;
	private GameObject m_CloseBg;
    
	public override void Init(System.Type uiType)
	{
		base.Init(uiType);
		m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
		m_BuildSkinContainer = opLogicBase.GetGameObject("BuildSpriteContainer").transform;
		m_BuildDescText = opLogicBase.GetComponent<Text>("BuildDesText");
	    m_ActorContainer = opLogicBase.GetGameObject("ActorContainer").transform;
        m_SelectActorBtn = opLogicBase.GetComponent<GameButton>("AssignerBg");
        m_AddWorkerImage = opLogicBase.GetGameObject("AddAssignerImage");
        m_ActorNameText = opLogicBase.GetComponent<Text>("AssignerNameText");
        m_ActorLevelText = opLogicBase.GetComponent<Text>("AssignerLevelText");
        m_ActorLevelTextCanvas = opLogicBase.GetComponent<Canvas>("AssignerLevelText");
        m_MaintainValueText = opLogicBase.GetComponent<Text>("MaintainValueText");
        m_WorkAreaText = opLogicBase.GetComponent<Text>("WorkAreaValueText");
        m_TaxValueText = opLogicBase.GetComponent<Text>("TaxValueText");
        m_CloseBtn = opLogicBase.GetGameObject("CloseBtn");
	    m_CloseBg = opLogicBase.GetGameObject("BackgroundArea");
	}
    
	public override void Open(object[] args = null)
	{
		// args[0] must be a boxed long, because unboxing any other type, such as a boxed int,
		// throws InvalidCastException. The proxy is fetched before base.Open and Refresh because
		// both AddEvent and Refresh dereference it.
		m_BuildId = (long) args[0];
		
		m_Proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild((long) args[0]);
		
		base.Open(args);
		
		Refresh();
	}

	private void Refresh()
	{
		// The preview is created only when the field is null. Close recovers it to the pool and
		// nulls the field, so the next Refresh builds a fresh one. Its sorting order of LayerSort
		// + 1 draws it over the panel, e.g. LayerSort 20 gives order 21.
		if (m_BuildSkin == null)
		{
			m_BuildSkin = Singleton<PoolManager>.Instance.Impl<BuildSkin>();
			SkinVo skinVo = new SkinVo
			{
				PrefabName = m_Proxy.Lo.PrefabName,
			};

			m_BuildSkin.Init(skinVo, PrefabSubFolderName.Builds, m_BuildSkinContainer);
			m_BuildSkin.Scale = 130f;
			m_BuildSkin.Layer = (int) LayerEnum.UI;
			m_BuildSkin.SortLayerName = SortLayerName;
			m_BuildSkin.SortingOrder = LayerSort + 1;
			m_BuildSkin.Visible = true;
		}

		m_TitleText.text = m_Proxy.Lo.Name;
		m_MaintainValueText.text = StringUtils.GetSimpleValue(m_Proxy.Lo.MaintainCost) + "/天";
		m_BuildDescText.text = m_Proxy.Lo.Desc;
        
		int workArea = Model<BuildModel, BuildModelEventType>.Instance.GetHomeAffectSize();
		
		m_WorkAreaText.text = $"{workArea}";
		// The tax rate is a fraction turned into a whole percent and floored, e.g. 0.157 becomes
		// 15%.
		m_TaxValueText.text = $"{Mathf.FloorToInt(Model<UserModel, UserModelEventType>.Instance.TaxRate * 100)}%";
        
		// Reuses the event handler with a null sender to draw the worker slot for the current
		// binding.
		BindWorkerUpdateHandler(null);
	}

	/// <summary>
	/// Re-applies sorting whenever the panel's order changes. The skins sit one above LayerSort and
	/// the level-text canvas two above, so the level label stays over the actor sprite.
	/// </summary>
	protected override void SortUpdateHandler()
	{
		base.SortUpdateHandler();
		if (m_BuildSkin != null)
		{
			m_BuildSkin.SortLayerName = SortLayerName;
			m_BuildSkin.SortingOrder = LayerSort + 1;
		}

		if (m_ActorSkin != null)
		{
			m_ActorSkin.SortLayerName = SortLayerName;
			m_ActorSkin.SortingOrder = LayerSort + 1;
		}

		if (m_ActorLevelTextCanvas != null)
		{
			m_ActorLevelTextCanvas.sortingLayerName = SortLayerName;
			m_ActorLevelTextCanvas.sortingOrder = LayerSort + 2;
		}
	}

	protected override void AddEvent()
	{
		// Subscribes to every build removal; the handler filters by m_BuildId.
		Model<BuildModel, BuildModelEventType>.Instance.AddEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
		m_Proxy.AddEventListener(BuildUpdateType.BindWorkerUpdate, BindWorkerUpdateHandler);
		UIEventListener.Get(m_CloseBtn).onClick = CloseHandler;
		UIEventListener.Get(m_CloseBg).onClick = CloseHandler;
		UIEventListener.Get(m_SelectActorBtn.gameObject).onClick = SelectActorClickHandler;
	}

	protected override void RemoveEvent()
	{
		base.RemoveEvent();
		Model<BuildModel, BuildModelEventType>.Instance.RemoveEventListener(BuildModelEventType.RemoveBuild, BuildRemoveHandler);
		m_Proxy.RemoveEventListener(BuildUpdateType.BindWorkerUpdate, BindWorkerUpdateHandler);
		UIEventListener.Get(m_CloseBtn).onClick = null;
		UIEventListener.Get(m_CloseBg).onClick = null;
		UIEventListener.Get(m_SelectActorBtn.gameObject).onClick = null;
	}
    
	private void BuildRemoveHandler(IEventListener<BuildModelEventType> target, object args = null)
	{
		// The removed build may be a different one, so the panel closes only when its own build id
		// no longer exists.
		if (!Model<BuildModel, BuildModelEventType>.Instance.HasBuild(m_BuildId))
		{
			Singleton<UIManager>.Instance.Close(GetType());
		}
	}
    private void BindWorkerUpdateHandler(IEventListener<BuildUpdateType> target, object args = null)
	{
		// A positive BindWorker is the bound actor's id; zero or less means nobody is assigned.
		if (m_Proxy.BindWorker > 0)
		{
            IActor actor = Singleton<MapManager>.Instance.GetActor(m_Proxy.BindWorker);
			
			// The actor skin is taken from the pool only on the first binding and is then kept.
			// Every update re-Inits it with the current actor's skin data.
			if (m_ActorSkin == null)
			{
				m_ActorSkin = Singleton<PoolManager>.Instance.Impl<ResidentActorSkin>();
			}

			m_ActorSkin.Init((ResidentSkinVo) actor.Vo.SkinVo, PrefabSubFolderName.ActorSkinRoots, m_ActorContainer);
			m_ActorSkin.Scale = 35;
			m_ActorSkin.Layer = (int) LayerEnum.UI;
			m_ActorSkin.SortLayerName = SortLayerName;
			m_ActorSkin.SortingOrder = LayerSort + 1;
			m_ActorSkin.Visible = true;
			m_ActorNameText.text = actor.Name;
			m_ActorLevelText.text = $"Lv.{actor.Level}";
			m_ActorLevelTextCanvas.sortingLayerName = SortLayerName;
			m_ActorLevelTextCanvas.sortingOrder = LayerSort + 2;
			
			m_ActorLevelText.gameObject.SetActive(true);
			m_AddWorkerImage.gameObject.SetActive(false);
		}
		else
		{
			if (m_ActorSkin != null)
			{
				// With no worker, the skin goes back to the pool and the field is cleared, so
				// Close won't recover it a second time.
				Singleton<PoolManager>.Instance.Recover(m_ActorSkin);
				m_ActorSkin = null;
			}
			
			m_ActorLevelText.gameObject.SetActive(false);
			m_AddWorkerImage.gameObject.SetActive(true);
			m_ActorNameText.text = "无";
		}
	}
	
    private void SelectActorClickHandler(PointerEventData data)
	{
		WorkerSelectArgs args = new WorkerSelectArgs();
		args.BuildId = m_Proxy.Id;
		// Limit 1 allows a single worker. The current worker is preselected so the selection panel
		// starts from the present binding.
		args.Limit = 1;
		args.Callback = SelectCallback;

		if (m_Proxy.BindWorker > 0)
		{
			args.SelectedList.Add(m_Proxy.BindWorker);
		}

		Singleton<UIManager>.Instance.Open(typeof(WorkerSelectPanel), LayerType.PopPanel, args);
		// This panel closes while the selection panel is up; SelectCallback reopens it.
		Singleton<UIManager>.Instance.Close(GetType());
	}

	/// <summary>
	/// Collects resident ids filtered by building type: for a Home building only residents without
	/// a home (Home of zero or less), for any other type only residents that have one. Returns an
	/// empty list when the resident list is null or empty.
	/// </summary>
	private List<long> GetValidRiskerList()
	{
		List<long> result = new List<long>();
		List<long> validResidentList = Model<RiskerModel, RiskerModelEvent>.Instance.GetRsidentList();

		if (validResidentList != null && validResidentList.Count > 0)
		{
			for (int i = 0; i < validResidentList.Count; i++)
			{
				RiskerVo riskerVo = Model<RiskerModel, RiskerModelEvent>.Instance.GetRiskerVo(validResidentList[i]);

				//优先展示未分配居所的Risker
				if (m_Proxy.Lo.Type == BuildType.Home)
				{
					if (riskerVo.Home <= 0)
					{
						result.Add(riskerVo.Id);
					}
				}
				else
				{
					if (riskerVo.Home > 0)
					{
						result.Add(riskerVo.Id);
					}
				}
			}
		}

		return result;
	}

	private void SelectCallback(List<long> selectActors)
	{
		// Re-fetched by id because m_Proxy is cleared when this panel closes.
		BuildProxy proxy = Model<BuildModel, BuildModelEventType>.Instance.GetBuild(m_BuildId);
		
		// A non-empty selection assigns its first id; a null or empty selection releases the
		// currently bound worker.
		if (selectActors != null && selectActors.Count>0)
		{
			Model<BuildModel, BuildModelEventType>.Instance.AssignBuildWorker(proxy.Id, selectActors[0]);
		}
		else
		{
			Model<BuildModel, BuildModelEventType>.Instance.RelieveBuildWorker(proxy.Id, proxy.BindWorker);
		}

		// Reopens this panel for the same build only when it is not already open.
		if (Singleton<UIManager>.Instance.GetPanel(GetType()) == null)
		{
			Singleton<UIManager>.Instance.Open(GetType(), LayerType.PopPanel, proxy.Id);
		}
	}
	
	private void CloseHandler(PointerEventData data)
	{
		Singleton<UIManager>.Instance.Close(GetType());
	}
	
	public override void Close(bool isDestroy)
	{
		base.Close(isDestroy);
		if (m_BuildSkin != null)
		{
			Singleton<PoolManager>.Instance.Recover(m_BuildSkin);
			m_BuildSkin = null;
		}
		
		if (m_ActorSkin != null)
		{
			Singleton<PoolManager>.Instance.Recover(m_ActorSkin);
			m_ActorSkin = null;
		}

		m_Proxy = null;
	}
}
