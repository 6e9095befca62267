/*
 * A pooled handler that stores the VisitorGroupVo given to Init; its Impl and Recover bodies are
 * empty.
 */
using UnityEngine;

public class VisitorGroupHandler : IPoolInstance
{
    VisitorGroupVo m_Vo;

    public void Init(VisitorGroupVo vo)
    {
        m_Vo = vo;

        var isRunning = m_Vo.IsRunning;
    }

    public void Impl()
    {
    }

    public void Recover()
    {
    }
}
