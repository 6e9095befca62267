/*
 * Reuses IPoolInstance objects per concrete type: Impl pops a recovered instance or creates a new
 * one, then calls its Impl hook; Recover calls the instance's Recover hook and pushes it back for
 * reuse.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 对象池
/// 取出时调用Impl，回收时调用Recover，回收的对象按类型复用
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    private Dictionary<Type, Stack<IPoolInstance>> m_Pools = new Dictionary<Type, Stack<IPoolInstance>>();

    public T Impl<T>() where T : IPoolInstance, new()
    {
        return (T)Impl(typeof(T));
    }

    public object Impl(Type type)
    {
        IPoolInstance instance;
        Stack<IPoolInstance> pool;
        if (m_Pools.TryGetValue(type, out pool) && pool.Count > 0)
        {
            instance = pool.Pop();
        }
        else
        {
            // Needs a public parameterless constructor; the non-generic overload does not enforce
            // one, so a type without one throws here.
            instance = (IPoolInstance)Activator.CreateInstance(type);
        }
        instance.Impl();
        return instance;
    }

    public void Recover(IPoolInstance instance)
    {
        if (instance == null)
        {
            return;
        }
        instance.Recover();
        Stack<IPoolInstance> pool;
        // Keyed by runtime type, so an instance of a subclass goes to the subclass's own pool.
        if (!m_Pools.TryGetValue(instance.GetType(), out pool))
        {
            pool = new Stack<IPoolInstance>();
            m_Pools.Add(instance.GetType(), pool);
        }
        pool.Push(instance);
    }
}
