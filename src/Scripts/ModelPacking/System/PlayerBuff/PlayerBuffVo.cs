/*
 * Serializable state of one buff: its config id plus start and end timestamps, where an end of
 * float.MaxValue marks a permanent buff.
 */
using System;

[Serializable]
public class PlayerBuffVo
{
    public int Id;
    public float StartTime;
    public float EndTime;
}
