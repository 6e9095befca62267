/// <summary>
/// 单例基类
/// Singleton<X>.Instance 与 X.Instance 是同一个对象
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new T();
            }
            return m_Instance;
        }
    }
}
