/*
 * Runs save-data migrations when a save written by an older app version is loaded.
 * InitModelCacheData builds and sorts the upgrader list once. It then reads the user model's
 * cached Vo and stops if there is none or if its LastVersion is not lower. Otherwise every
 * upgrader whose version value is above the stored one runs, in ascending order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数据升级模型
/// </summary>
public class VersionUpperModel : Model<VersionUpperModel, BaseModelEvent>
{
    private List<IVersionUpper> m_UpperParsers = new List<IVersionUpper>();

    public override string ModelName
    {
        get { return "VersionUpperModel"; }
    }

    public override void InitModelCacheData()
    {
        if (m_UpperParsers.Count <= 0)
        {
            m_UpperParsers.Add(new VersionUpper_2_0_17());

            m_UpperParsers.Sort();
        }

        UserModelVo userModelVo =
            Singleton<UserCacheMananger>.Instance.GetCacheStore<UserModelVo>(Model<UserModel, UserModelEventType>
                .Instance.ModelName);
        if (userModelVo == null)
        {
            return;
        }

        if (!GameUtils.IsVersionLower(userModelVo.LastVersion))
        {
            return;
        }

        string msg = string.Format("使用了旧版本[{0}]的存档，当前版本[{1}]开始检查数据更新操作。", userModelVo.LastVersion,
            Application.version);
        Singleton<LogMgr>.Instance.LogWarning(msg);

        int storeVersion = GameUtils.GetVersionValue(userModelVo.LastVersion);
        for (int i = 0; i < m_UpperParsers.Count; i++)
        {
            IVersionUpper upper = m_UpperParsers[i];
            // The strict less-than means a save that is already at an upgrader's version does not
            // run that upgrader again.
            if (storeVersion < upper.VersionValue)
            {
                upper.Parser();
            }
        }
    }

    public override void SaveCacheData()
    {
    }
}
