using UnityEngine;

/// <summary>
/// HUD元素
/// </summary>
public interface IHUDElm
{
    /// <summary>
    /// No pooling here: removal goes only through Destroy, unlike the IPoolInstance elements.
    /// </summary>
    void Destroy();
    void SetParent(Transform parent);
}
