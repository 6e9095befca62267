using System;
using UnityEngine;

/// <summary>
/// Init takes separate enter and exit callbacks. Size and Radius are both exposed and settable.
/// </summary>
public interface IColliderHandler
{
    /// <summary>
    /// 初始化
    /// </summary>
    void Init(Action<Collider> enterHandler, Action<Collider> exitHandler);

    /// <summary>
    /// 收纳器
    /// </summary>
    Collider Collider { get; }

    /// <summary>
    /// 位移
    /// </summary>
    Vector3 Offset { get; set; }

    /// <summary>
    /// 大小
    /// </summary>
    Vector3 Size { get; set; }

    /// <summary>
    /// 半径
    /// </summary>
    float Radius { get; set; }

    /// <summary>
    /// 是否可用
    /// </summary>
    bool Enabled { get; set; }
}
