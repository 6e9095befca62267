/*
 * Checks that LocalDataMgr fills each config table from its JSON under Resources.Root/Config. The
 * tables are found by reflection as the types with a public static urlKey, their row counts are
 * compared with the source arrays, and reward rows are compared field by field. The loaded state
 * is shared between the tests, which is why LoadTables loads only while HasInited is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Xunit;

public class ConfigTablesTests
{
    private static void LoadTables()
    {
        if (!Singleton<LocalDataMgr>.Instance.HasInited)
        {
            // The guard lets the tests run in any order; null is passed as the completion
            // callback.
            Singleton<LocalDataMgr>.Instance.Load(null);
        }
    }

    private static JsonElement Source(string urlKey)
    {
        // For a urlKey of "X" this reads Root/Config/X.json.
        string path = Path.Combine(UnityEngine.Resources.Root, "Config", urlKey + ".json");
        return JsonDocument.Parse(File.ReadAllText(path)).RootElement;
    }

    [Fact]
    public void LoadFillsEveryTableWithTheRowsOfItsSource()
    {
        bool called = false;
        // The callback is checked only when this test does the load itself; if another test loaded
        // first, called stays false and is not asserted.
        if (!Singleton<LocalDataMgr>.Instance.HasInited)
        {
            Singleton<LocalDataMgr>.Instance.Load(() => called = true);
            Assert.True(called);
        }
        Assert.True(Singleton<LocalDataMgr>.Instance.HasInited);

        // Any type in the assembly with a public static urlKey counts as a table, and it must also
        // have a public static Dictionary property, since the reflection result below is used
        // without a check.
        List<Type> tables = typeof(LocalDataMgr).Assembly.GetTypes()
            .Where(t => t.GetField("urlKey", BindingFlags.Public | BindingFlags.Static) != null).ToList();
        Assert.NotEmpty(tables);
        foreach (Type table in tables)
        {
            string urlKey = (string)table.GetField("urlKey").GetValue(null);
            var rows = (IDictionary)table.GetProperty("Dictionary", BindingFlags.Public | BindingFlags.Static).GetValue(null);
            Assert.True(rows != null, urlKey + " was not loaded");
            Assert.Equal(Source(urlKey).GetArrayLength(), rows.Count);
        }
    }

    [Fact]
    public void NestedRewardsReadBackAsTheirSourceSays()
    {
        LoadTables();
        JsonElement source = Source(Reward.RewardConfigLO.urlKey);
        Assert.True(source.GetArrayLength() > 0);
        foreach (JsonElement row in source.EnumerateArray())
        {
            Reward.RewardConfigLO lo = Reward.RewardConfigLO.Get(row.GetProperty("id").GetInt32());
            Assert.NotNull(lo);
            JsonElement baseRewards = row.GetProperty("BaseRewards");
            Assert.Equal(baseRewards.GetArrayLength(), lo.BaseRewards.Count);
            for (int i = 0; i < lo.BaseRewards.Count; i++)
            {
                AssertReward(baseRewards[i], lo.BaseRewards[i]);
            }
            JsonElement once = row.GetProperty("OnceRandomRewards");
            Assert.Equal(once.GetArrayLength(), lo.OnceRandomRewards.Count);
            for (int i = 0; i < lo.OnceRandomRewards.Count; i++)
            {
                // Each OnceRandomRewards entry is a JSON object whose property names are integer
                // keys; int.Parse turns them into keys of the loaded dictionary, and the count
                // check catches any extra entries.
                foreach (JsonProperty weighted in once[i].EnumerateObject())
                {
                    AssertReward(weighted.Value, lo.OnceRandomRewards[i][int.Parse(weighted.Name)]);
                }
                Assert.Equal(once[i].EnumerateObject().Count(), lo.OnceRandomRewards[i].Count);
            }
        }
    }

    private static void AssertReward(JsonElement expected, jsonDataLo.RewardLo actual)
    {
        // The enum value is compared by its name with the JSON string.
        Assert.Equal(expected.GetProperty("Type").GetString(), actual.Type.ToString());
        // Code is optional in the source, and a missing Code must load as 0.
        Assert.Equal(expected.TryGetProperty("Code", out JsonElement code) ? code.GetInt32() : 0, actual.Code);
        Assert.Equal(expected.GetProperty("Amount").GetInt32(), actual.Amount);
    }
}
