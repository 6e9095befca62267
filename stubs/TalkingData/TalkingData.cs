// Stand-in for the TalkingData analytics SDK (global namespace, as the SDK declares it): nothing is sent.
using System.Collections.Generic;

public enum AccountType
{
    ANONYMOUS,
    REGISTERED
}

public class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
    }
}

public class TDGAAccount
{
    private TDGAAccount(string accountId) { AccountId = accountId; }

    public string AccountId { get; }

    public static TDGAAccount SetAccount(string accountId) { return new TDGAAccount(accountId); }

    public void SetAccountName(string accountName)
    {
    }

    public void SetAccountType(AccountType type)
    {
    }

    public void SetLevel(int level)
    {
    }

    public void SetGameServer(string gameServer)
    {
    }
}

public class TDGAMission
{
    public static void OnCompleted(string missionId)
    {
    }
}
