/*
 * Gives the display colour for an item quality tier, taken from a QualityType or from its raw
 * integer.
 */
using UnityEngine;

public class QualityUtils
{
    public static Color GetColor(QualityType type)
    {
        switch (type)
        {
            case QualityType.Green:
                return new Color(0.2f, 0.8f, 0.2f);
            case QualityType.Blue:
                return new Color(0.2f, 0.5f, 1f);
            case QualityType.Purple:
                return new Color(0.7f, 0.3f, 0.9f);
            case QualityType.Yellow:
                return new Color(1f, 0.85f, 0.1f);
            case QualityType.Orange:
                return new Color(1f, 0.5f, 0f);
            case QualityType.Red:
                return new Color(0.9f, 0.15f, 0.15f);
            default:
                // Any tier without a case here gives white.
                return Color.white;
        }
    }

    public static Color GetColor(int quality)
    {
        // Casts without checking, so an int that matches no case above also gives white.
        return GetColor((QualityType)quality);
    }
}
