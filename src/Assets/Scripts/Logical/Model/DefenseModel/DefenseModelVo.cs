using System.Collections.Generic;

/// <summary>
/// Cached record that maps a tech config id to its level, starting at 1.
/// </summary>
public class DefenseModelVo
{
    /// <summary>
    /// key:id   value level
    /// </summary>
    public Dictionary<int, int> LevelStore = new Dictionary<int, int>();
}
