/*
 * Shows the name and description of one in-progress task from the task model and resizes the
 * background to fit, refreshing on open and on each task update event.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 任务菜单面板 </summary>
public class TaskMenuPanel : Panel {
    private Text m_NameText;
    private Text m_DescText;
    private RectTransform m_RootTransform;

    public override void Init(System.Type uiType) {
        base.Init(uiType);

        m_NameText = opLogicBase.GetComponent<Text>("NameText");
        m_DescText = opLogicBase.GetComponent<Text>("DescText");

        m_RootTransform = opLogicBase.GetComponent<RectTransform>("BackgroundImage");
    }

    public override void Open(object[] args = null) {
        base.Open(args);
        Refresh();
    }

    private void Refresh() {
        var task = Model<TaskModel, TaskModelEvent>.Instance.GetAnyProgressTask();
        // With no task in progress, the texts and size keep their previous values.
        if (task != null) {
            m_NameText.text = task.Lo.Name;
            m_DescText.text = task.Lo.Desc;
            UpdateSize();
        }
    }

    private void UpdateSize() {
        // Width is fixed at 300. Height is 50 plus the size of the name text's bottom offset plus
        // 24; e.g. an offsetMin.y of -30 gives 104.
        m_RootTransform.sizeDelta = new Vector2(300, (50 + Mathf.Abs(m_NameText.rectTransform.offsetMin.y)) + 24);
    }

    private void UpdateHandler(IEventListener<TaskModelEvent> target = null, object args = null) {
        Refresh();
    }

    protected override void AddEvent() {
        base.AddEvent();
        // RemoveEvent removes this listener before base cleanup.
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.Update, UpdateHandler);
    }

    protected override void RemoveEvent() {
        Model<TaskModel, TaskModelEvent>.Instance.RemoveEventListener(TaskModelEvent.Update, UpdateHandler);
        base.RemoveEvent();
    }
}
