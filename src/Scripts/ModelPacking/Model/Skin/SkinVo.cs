/*
 * Serializable skin reference made of an id, a display name and a prefab name.
 */
using System;

[Serializable]
public class SkinVo
{
    public long Id;
    public string Name;
    public string PrefabName;
}
