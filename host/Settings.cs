/*
 * The values a scene would hold that come from this machine's settings rather than from the
 * game: the save data's passphrase (LB_GameManager.Key) from $GAME_SAVE_KEY, or else a phrase
 * made once on this machine and kept beside the PlayerPrefs. The values each scene holds come
 * from Resources/Scenes/<scene>.json through SceneValues.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Settings
{
    public static string SaveKey()
    {
        var key = Environment.GetEnvironmentVariable("GAME_SAVE_KEY");
        if (!string.IsNullOrEmpty(key)) return key;
        var file = Path.Combine(Application.persistentDataPath, "save.key");
        if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
        return File.ReadAllText(file).Trim();
    }

    public static void Apply(string scene, Component component)
    {
        SceneValues.Apply(scene, component);
        var key = component.GetType().GetField("Key", BindingFlags.Instance | BindingFlags.Public);
        if (component.GetType().Name == "LB_GameManager" && key != null) key.SetValue(component, SaveKey());
    }
}
