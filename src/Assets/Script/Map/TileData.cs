/*
 * Chooses a sprite for a building tile from its neighbours. Rules are tried in list order, and the
 * first rule whose every neighbour condition holds supplies the sprite. With no rules, or when no
 * rule matches, DefaultSprite is used. Being a ScriptableObject with a CreateAssetMenu entry, the
 * rule list lives in an asset created from the editor menu.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "New BuildTile Data", menuName = "IsoMap/BuildTileData")]
public class BuildTileData : ScriptableObject
{
    [SerializeField] private Sprite m_DefaultSprite = null;

    [SerializeField] private List<TileRule> m_Rules = null;

    public void AddRule(TileRule sprite)
    {
        m_Rules.Add(sprite);
    }

    public void RemoveRule(TileRule sprite)
    {
        m_Rules.Remove(sprite);
    }

    public List<TileRule> Rules
    {
        get => m_Rules;
        set => m_Rules = value;
    }

    public Sprite DefaultSprite
    {
        get => m_DefaultSprite;
        set => m_DefaultSprite = value;
    }

    public Sprite GetTile(IMap map, BuildType type, Vector2Int isoPosition)
    {
        if (m_Rules != null && m_Rules.Count > 0)
        {
            return GetTileRules(map, type, isoPosition);
        }

        return DefaultSprite;
    }

    private Sprite GetTileRules(IMap map, BuildType type, Vector2Int isoPosition)
    {
        if (m_Rules != null && m_Rules.Count > 0)
        {
            for (int i = m_Rules.Count, index = 0; index < i; index++)
            {
                bool isRuleOk = true;
                var rule = m_Rules[index];
                // A rule with no directions passes at once, so it matches every tile and shadows
                // any rule after it.
                if (rule.Directions != null && rule.Directions.Count > 0)
                {
                    for (int j = rule.Directions.Count, j2 = 0; j2 < j; j2++)
                    {
                        var direction = rule.Directions[j2];
                        // CareTypes is read in step with Directions, so both lists need the same
                        // length and order.
                        var careType = rule.CareTypes[j2];
                        var targetIsoPosition = isoPosition + direction;
                        BuildProxy build = map.GetProxy(targetIsoPosition.x,
                            targetIsoPosition.y);
                        // CareSame needs a neighbour that is the same type or any of the three
                        // tower types; a wall next to a GunTower still counts as connected.
                        if (careType == TileRuleCareType.CareSame)
                        {
                            if (build == null || (!build.Lo.Type.Equals(type) &&
                                                  !build.Lo.Type.Equals(BuildType.ArrowTower) &&
                                                  !build.Lo.Type.Equals(BuildType.CannonTower) &&
                                                  !build.Lo.Type.Equals(BuildType.GunTower)))
                            {
                                isRuleOk = false;
                                break;
                            }
                        }
                        // CareNotSame fails only when a neighbour of exactly this type is present,
                        // so empty cells pass; any other care type imposes nothing.
                        if (careType == TileRuleCareType.CareNotSame)
                        {
                            if (build != null && build.Lo.Type.Equals(type))
                            {
                                isRuleOk = false;
                                break;
                            }
                        }
                    }
                }

                if (isRuleOk)
                {
                    return rule.Sprite;
                }
            }
        }

        return DefaultSprite;
    }
}
