/*
 * Shows one task that is in progress, with its name, its description and a green progress count.
 * It refreshes on every TaskModelEvent.Update and hides itself when the model reports no task in
 * progress.
 */
using UnityEngine.UI;

public class TaskPopPanel : Panel
{
    private Text m_TitleText;
    private Text m_DescText;

    public override void Init(System.Type uiType)
    {
        base.Init(uiType);
        m_TitleText = opLogicBase.GetComponent<Text>("TitleText");
        m_DescText = opLogicBase.GetComponent<Text>("Text");
    }

    public override void Open(object[] args = null)
    {
        base.Open(args);
        // Fills the panel as soon as it opens, without waiting for the first update event.
        UpdateHandler(null);
    }

    private void UpdateHandler(IEventListener<TaskModelEvent> target,object args = null)
    {
        var focusTask = Model<TaskModel, TaskModelEvent>.Instance.GetAnyProgressTask();
        // With no task in progress, the panel hides and the texts keep their old values.
        if (null == focusTask)
        {
            Hide();
            return;
        }
        var progressDesc = "未完成";
        // With a total above zero, the progress reads for example "3/10". Otherwise the fixed
        // fallback text above is shown.
        if (focusTask.ProgressTotal > 0)
        {
            progressDesc = focusTask.Progress + "/" + focusTask.ProgressTotal;
        }
        m_TitleText.text = focusTask.Lo.Name;
        // The result is the description followed by the progress in brackets, and only the
        // progress part goes through ColorUtils.SetTextColor with green.
        m_DescText.text = focusTask.Lo.Desc + "(" + ColorUtils.SetTextColor(progressDesc, UnityEngine.Color.green) + ")";
    }

    protected override void AddEvent()
    {
        base.AddEvent();
        Model<TaskModel, TaskModelEvent>.Instance.AddEventListener(TaskModelEvent.Update,UpdateHandler);
    }

    protected override void RemoveEvent()
    {
        Model<TaskModel, TaskModelEvent>.Instance.RemoveEventListener(TaskModelEvent.Update,UpdateHandler);
        base.RemoveEvent();
    }
}
