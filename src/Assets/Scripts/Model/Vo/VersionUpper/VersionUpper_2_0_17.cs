/*
 * Migrates cached user data for version 2.0.17. It copies the three risker and visitor consumption
 * totals from the history record into the game record, makes a positive Gold or Research in the
 * record negative, and then writes the user Vo back under the user model's cache name.
 */
using UnityEngine;

/// <summary>
/// 2.0.17版本升级器
/// </summary>
public class VersionUpper_2_0_17 : BaseVersionUpper
{
    public override void Parser()
    {
        base.Parser();
        UserModelVo userModelVo =
            Singleton<UserCacheMananger>.Instance.GetCacheStore<UserModelVo>(Model<UserModel, UserModelEventType>
                .Instance.ModelName);
        if (userModelVo != null)
        {
            if (userModelVo.HistoryVo != null && userModelVo.RecordVo != null)
            {
                userModelVo.RecordVo.RiskerConsumeAmount = userModelVo.HistoryVo.RiskerConsumeAmount;
                userModelVo.RecordVo.RiskerConsumeGold = userModelVo.HistoryVo.RiskerConsumeGold;
                userModelVo.RecordVo.VisitorConsumeGold = userModelVo.HistoryVo.VisitorConsumeGold;
                // Only positive values are flipped, so 50 becomes -50 while -50 stays as it is,
                // and a second run leaves the values unchanged.
                if (userModelVo.RecordVo.Gold > 0)
                {
                    userModelVo.RecordVo.Gold = -Mathf.Abs(userModelVo.RecordVo.Gold);
                }

                if (userModelVo.RecordVo.Research > 0)
                {
                    userModelVo.RecordVo.Research = -Mathf.Abs(userModelVo.RecordVo.Research);
                }
            }
        }

        Singleton<UserCacheMananger>.Instance.SaveCache(Model<UserModel, UserModelEventType>.Instance.ModelName, null,
            userModelVo);
    }

    public override string Version
    {
        get { return "2.0.17"; }
    }
}
