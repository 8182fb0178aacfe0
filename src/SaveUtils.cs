using System.IO;
using UnityEngine;

/// <summary>
/// Saves objects as JSON files named under Application.persistentDataPath.
/// </summary>
public static class SaveUtils
{
    public static void Save(string name, object value)
    {
        File.WriteAllText(GetPath(name), JsonUtility.ToJson(value));
    }

    /// <summary>
    /// Gives fallback when nothing was saved under name.
    /// </summary>
    public static T Load<T>(string name, T fallback)
    {
        string path = GetPath(name);
        if (!File.Exists(path))
            return fallback;
        return JsonUtility.FromJson<T>(File.ReadAllText(path));
    }

    private static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }
}
