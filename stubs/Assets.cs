// Stand-in for Unity's assets and services: PlayerPrefs (kept in the file that the PLAYERPREFS
// setting names, else playerprefs.txt), the PlayerPrefsX array helper, Resources, Material, Texture,
// Sprite, AudioClip, AudioSource, Animator, MeshRenderer, Debug and Application. What a player would
// see or hear elsewhere is printed, one line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class Animator : Component
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool mute, loop;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) Console.WriteLine("[sound] " + clip.name);
        }

        public void Play()
        {
            if (!mute) Console.WriteLine("[music] " + clip.name);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);

        public static void LogWarning(object message) => Log(message);

        public static void LogError(object message) => Log(message);
    }

    public static class Application
    {
        // Set by Quit; the host stops.
        public static bool quit;

        // The address is printed, never fetched.
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);

        public static void Quit()
        {
            quit = true;
            Console.WriteLine("[quit]");
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";

        private static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;

        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();

        public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));

        internal static void Reset() => prefs = null;
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Each file of the build output's Resources folder is a prefab named after the file, in name
        // order; each line is a child, cube1 and on: "tag x y z Component...".
        public static T[] LoadAll<T>(string path) where T : Object => Directory
            .GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path))
            .OrderBy(f => f, StringComparer.Ordinal).Select(Prefab).Cast<T>().ToArray();

        // Other assets are blank placeholders, one per name.
        public static T Load<T>(string path) where T : Object, new()
        {
            if (!assets.TryGetValue(path, out Object asset)) assets[path] = asset = new T { name = path };
            return (T)asset;
        }

        private static GameObject Prefab(string file)
        {
            var prefab = new GameObject(Path.GetFileNameWithoutExtension(file));
            Engine.ToAsset(prefab);
            foreach (string line in File.ReadAllLines(file))
            {
                string[] words = line.Split(' ');
                var child = new GameObject("cube" + (prefab.transform.childCount + 1)) { tag = words[0] };
                Engine.ToAsset(child);
                child.transform.parent = prefab.transform;
                float[] xyz = words.Skip(1).Take(3).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                child.transform.localPosition = new Vector3(xyz[0], xyz[1], xyz[2]);
                foreach (string type in words.Skip(4)) child.AddComponent(Engine.FindType(type));
            }
            return prefab;
        }
    }
}

public static class PlayerPrefsX
{
    public static int[] GetIntArray(string key) =>
        PlayerPrefs.GetString(key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();

    public static void SetIntArray(string key, int[] intArray) => PlayerPrefs.SetString(key, string.Join(",", intArray));
}
