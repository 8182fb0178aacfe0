using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine stand-in is one world for the process, as Unity's is for a run: each test starts from
/// a fresh scene and fresh data, keeping the dialogs that DontDestroyOnLoad keeps.
/// </summary>
public abstract class World
{
    protected static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "maze-tests-" + System.Environment.ProcessId);

    protected World()
    {
        Directory.CreateDirectory(SaveFolder);
        EngineHost.PersistentDataPath = SaveFolder;
        File.Delete(Path.Combine(SaveFolder, "data.bin"));
        Scenes.Install();
        var manager = Object.FindObjectOfType<GameManager>();
        if (manager != null) Object.DestroyImmediate(manager.gameObject);
        Time.timeScale = 1;
        UnityEngine.RemoteSettings.ClearForHost();
        foreach (var shown in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetType().BaseType.Name.StartsWith("DialogSingleton")))
            shown.GetType().GetMethod("HideImmediately").Invoke(shown, null);
        Scenes.Load("Empty");
    }

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>Taps a button that must be there.</summary>
    protected static void Tap(string name) => Assert.Null(Program.Tap(name));
}
