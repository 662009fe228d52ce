using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with fresh EventController and Model singletons, an empty scene, a seeded Random
/// and an empty save folder of its own.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        FreshSingletons();
        UnityEngine.Random.InitState(1);
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
    }

    /// <summary>
    /// A new EventController and Model, as when the program starts again, and an empty scene.
    /// </summary>
    protected static void FreshSingletons()
    {
        foreach (Type type in new[] { typeof(EventController), typeof(Model) })
        {
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(type, true));
        }
        Engine.Reset();
    }

    protected static void Listen(GameEventType type, EventCallback callback)
    {
        EventController.Instance.Add(type, callback);
    }
}
