/*
 * Gives every IInputHandler callback an empty virtual body, so a subclass overrides only the mouse
 * events it actually handles.
 */
using UnityEngine;

public class BaseInputHandler : IInputHandler
{
    public virtual void OnUpdate(float deltaTime)
    {
        
    }
    public virtual void OnMouseLeftUp()
    {
        
    }

    public virtual void OnMouseLeftDown()
    {
    }

    public virtual void OnMouseLeftKeepDown()
    {
        
    }

    public virtual void OnMouseRightUp()
    {
        
    }

    public virtual void OnMouseRightDown()
    {
    }

    public virtual void OnMouseRightKeepDown()
    {
        
    }
}
