/*
 * On start, initializes the game models, then builds the game map under this transform.
 */
using UnityEngine;

public class MapEntry : MonoBehaviour
{
    void Start()
    {
        Singleton<GameManager>.Instance.InitModels();
        Singleton<GameManager>.Instance.InitGameMap(transform);
    }
}
