/*
 * Serializable container for persisted buff states, keyed by buff id.
 */
using Player;
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerBuffModelVo
{
    public Dictionary<int, PlayerBuffVo> BuffStore = new Dictionary<int, PlayerBuffVo>();
}
