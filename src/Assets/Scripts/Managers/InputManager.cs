/*
 * Routes input to one active IInputHandler chosen by InputType. Init registers a handler for each
 * mode, mostly manager singletons such as DismantleManager, then selects the starting mode.
 * ChangeModel swaps the active handler and raises an Update event. Frame updates always reach the
 * active handler, while each mouse method first drops the event if the pointer is over UI.
 */
using System.Collections.Generic;
using UnityEngine;
public class InputManager : SingletonEventListener<InputEventType, InputManager>
{
    /// <summary>
    /// Must run before any mode change can work, since ChangeModel finds nothing in an empty store
    /// and leaves no active handler.
    /// </summary>
    public void Init(InputType defaultType = InputType.Common)
    {
        AddHandler(InputType.Common, new CommonInputHandler());
        AddHandler(InputType.BuildPreview, Singleton<BuildPreviewManager>.Instance);
        AddHandler(InputType.RoadPreview, Singleton<BuildRoadManager>.Instance);
        AddHandler(InputType.DismantlePreview, Singleton<DismantleManager>.Instance);
        AddHandler(InputType.BuildMove, Singleton<BuildMoveManager>.Instance);
        AddHandler(InputType.Repair, Singleton<RepairManager>.Instance);
        AddHandler(InputType.WallPreview, Singleton<BuildWallManager>.Instance);

        ChangeModel(defaultType);
    }

    /// <summary>
    /// Keeps the first handler registered for a type; later ones for the same type, e.g. from a
    /// second Init call, are ignored.
    /// </summary>
    private void AddHandler(InputType type, IInputHandler handler)
    {
        if (m_HandlerStore.ContainsKey(type) == false)
        {
            m_HandlerStore.Add(type, handler);
        }
    }

    public void OnUpdate(float deltaTime)
    {
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnUpdate(deltaTime);
        }

    }

    public void OnMouseLeftUp()
    {
        // Clicks that land on UI are swallowed here so they don't also act on the map; every mouse
        // method below does the same.
        if (Singleton<UIManager>.Instance.IsRaycastUI() == true) { return; }
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnMouseLeftUp();
        }
    }
    public void OnMouseLeftDown()
    {
        if (Singleton<UIManager>.Instance.IsRaycastUI() == true) { return; }
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnMouseLeftDown();
        }
    }
    public void OnMouseLeftKeepDown()
    {
        if (Singleton<UIManager>.Instance.IsRaycastUI() == true) { return; }
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnMouseLeftKeepDown();
        }
    }
    public void OnMouseRightUp()
    {
        if (Singleton<UIManager>.Instance.IsRaycastUI() == true) { return; }
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnMouseRightUp();
        }
    }
    public void OnMouseRightDown()
    {
        if (Singleton<UIManager>.Instance.IsRaycastUI() == true) { return; }
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnMouseRightDown();
        }
    }
    public void OnMouseRightKeepDown()
    {
        if (Singleton<UIManager>.Instance.IsRaycastUI() == true) { return; }
        if (m_CurInputHandler != null)
        {
            m_CurInputHandler.OnMouseRightKeepDown();
        }
    }


    /// <summary>
    /// An unregistered type leaves no active handler, so updates and mouse events do nothing until
    /// a registered type is chosen.
    /// </summary>
    public void ChangeModel(InputType type)
    {
        m_Type = type;

        m_CurInputHandler = null;
        if (m_HandlerStore.ContainsKey(type))
        {
            m_CurInputHandler = m_HandlerStore[type];
        }

        // Listeners are notified on every call, even when the type is unchanged.
        DispatchEvent(InputEventType.Update, null);
    }

    public InputType Type { get { return m_Type; } }

    private Dictionary<InputType, IInputHandler> m_HandlerStore = new Dictionary<InputType, IInputHandler>();

    private InputType m_Type;
    private IInputHandler m_CurInputHandler;
}
