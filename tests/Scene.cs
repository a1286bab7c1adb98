using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share the engine's one scene: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty scene, with local and cloud folders of its own.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "spider-test-" + Guid.NewGuid().ToString("N"));

    protected SceneTest()
    {
        Engine.Reset();
        UseFolders("local", "cloud");
    }

    /// <summary>Points the local save and the cloud at folders under this test's own.</summary>
    protected void UseFolders(string local, string cloud)
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(dir, local));
        Environment.SetEnvironmentVariable("GAME_CLOUD_DIR", Path.Combine(dir, cloud));
    }

    /// <summary>A new start of the program: the scene emptied, Globals read again from its file.</summary>
    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    protected static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no object " + path);
        return go;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }
}
