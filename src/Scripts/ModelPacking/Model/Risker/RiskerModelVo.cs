/*
 * Serializable save state for riskers: riskers by long id, the resident id list, the immigrant
 * list with its refresh values, and a total accepted count.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RiskerModelVo : BaseVo
{
    public Dictionary<long, RiskerVo> Store;
    public List<long> ResidentList;
    public List<RiskerVo> ImmigrantList;
    public int ImmigrantRefreshDay;
    public float OnceRefreshTime;
    public int TotalAccept;
}
