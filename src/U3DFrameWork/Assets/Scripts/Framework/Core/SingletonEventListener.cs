/// <summary>
/// 带事件监听的单例基类
/// X.Instance 与 Singleton<X>.Instance 是同一个对象
/// </summary>
public class SingletonEventListener<TEvent, T> : EventListener<TEvent> where T : class, new()
{
    public static T Instance
    {
        get { return Singleton<T>.Instance; }
    }
}
