// Stand-in for UnityEngine.Events: the callback delegate type the game names.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
