// A stand-in for the Unity engine API, written for this project: Resources (a flat folder of placeholder
// files and the registered prefabs) and PlayerPrefs (a JSON file under the persistent data path).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        static readonly Type[] kinds = { typeof(TextAsset), typeof(Texture2D), typeof(Sprite), typeof(AudioClip), typeof(MovieTexture), typeof(RuntimeAnimatorController) };

        internal static void Clear()
        {
            cache.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            // Only the last segment of the path is kept, so "a/b" and "c/b" both load "b"; Unity
            // resolves the whole path under the Resources folders, subfolders included.
            string name = Path.GetFileName(path);
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
            {
                GameObject prefab = Engine.Prefab(name);
                if (prefab != null)
                {
                    return prefab;
                }
            }
            foreach (Type kind in kinds)
            {
                if (systemTypeInstance.IsAssignableFrom(kind))
                {
                    Object found = Get(kind, name);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        static Object Get(Type kind, string name)
        {
            Object cached;
            if (cache.TryGetValue((kind, name), out cached) && !Object.IsNull(cached))
            {
                return cached;
            }
            Object made = Make(kind, name);
            if (made != null)
            {
                made.name = name;
                cache[(kind, name)] = made;
            }
            return made;
        }

        internal static string FindFile(string name, string extension)
        {
            string folder = Engine.ResourcesFolder;
            string exact = Path.Combine(folder, name + extension);
            if (File.Exists(exact))
            {
                return exact;
            }
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string file in Directory.EnumerateFiles(folder))
            {
                if (string.Equals(Path.GetFileName(file), name + extension, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        static Object Make(Type kind, string name)
        {
            if (kind == typeof(TextAsset))
            {
                string file = FindFile(name, ".xml") ?? FindFile(name, ".txt");
                return file == null ? null : new TextAsset(File.ReadAllText(file));
            }
            if (kind == typeof(Texture2D))
            {
                string file = FindFile(name, ".png");
                return file == null ? null : Texture2D.FromPng(File.ReadAllBytes(file));
            }
            if (kind == typeof(Sprite))
            {
                Texture2D texture = (Texture2D)Get(typeof(Texture2D), name);
                return texture == null ? null : new Sprite(texture);
            }
            if (kind == typeof(AudioClip))
            {
                string file = FindFile(name, ".wav");
                return file == null ? null : new AudioClip(AudioClip.WavLength(File.ReadAllBytes(file)));
            }
            if (kind == typeof(MovieTexture))
            {
                string file = FindFile(name, ".ogv");
                return file == null ? null : new MovieTexture((AudioClip)Get(typeof(AudioClip), name));
            }
            if (kind == typeof(RuntimeAnimatorController))
            {
                return FindFile(name, ".controller") == null ? null : new RuntimeAnimatorController();
            }
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Clear()
        {
            values = null;
            loadedFrom = null;
        }

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                        : new Dictionary<string, string>();
                    loadedFrom = file;
                }
                return values;
            }
        }

        public static void Save()
        {
            Dictionary<string, string> current = Values;
            Directory.CreateDirectory(Engine.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(current));
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// SetString, DeleteKey and DeleteAll each rewrite the whole file at once through Save,
        /// whereas Unity's PlayerPrefs writes to disk only on Save or when the application quits.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}
