/*
 * Holds a monster skin's inspector-assigned bullet and shoot-point objects and exposes them
 * read-only.
 */
using UnityEngine;

[System.Serializable]
public class MonsterSkinBinder : MonoBehaviour
{
    [SerializeField] private GameObject m_BulletGo;
    [SerializeField] private GameObject m_ShootPointGo;

    public GameObject Bullet
    {
        get { return m_BulletGo; }
    }

    public GameObject ShootPoint
    {
        get { return m_ShootPointGo; }
    }
}
