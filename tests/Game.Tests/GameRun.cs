using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Starts the game as the player does (PlayerHost.Boot), in a fresh world: the stand-in's objects and the
// game's singletons from an earlier test go first, and saves go to a new temporary folder.
internal static class GameRun
{
    public static void Boot()
    {
        EngineLoop.Reset();
        foreach (Type type in typeof(MainEntry).Assembly.GetTypes())
        {
            // the config tables load again into empty tables
            if (type.GetField("urlKey") != null)
            {
                foreach (PropertyInfo table in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    if (table.SetMethod != null && !table.PropertyType.IsValueType)
                    {
                        table.SetValue(null, null);
                    }
                }
            }
            if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
            {
                typeof(Singleton<>).MakeGenericType(type).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
        }
        PlayerHost.Boot(Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N")));
    }

    public static void ToTitle()
    {
        Boot();
        PlayerHost.Frames(120);
    }

    public static void ToTown()
    {
        ToTitle();
        Assert.True(PlayerHost.Click("NewGameBtn"));
        PlayerHost.Frames(300);
    }
}
