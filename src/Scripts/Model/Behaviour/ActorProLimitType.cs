/*
 * Holds fixed integer lower and upper bounds for the five actor properties. Each property runs
 * from 0 to 100.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActorProLimitType
{
    public const int EnergyMinValue = 0;
    public const int EnergyMaxValue = 100;
    public const int HealthMinValue = 0;
    public const int HealthMaxValue = 100;
    public const int SatiationMinValue = 0;
    public const int SatiationMaxValue = 100;
    public const int RecreationMinValue = 0;
    public const int RecreationMaxValue = 100;
    public const int HappinessMinValue = 0;
    public const int HappinessMaxValue = 100;
}
