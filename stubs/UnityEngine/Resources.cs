// Stand-in for UnityEngine.Resources and TextAsset: data files from Assets/Resources, blank placeholders for missing art and prefabs.
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); } }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };
        // Tests only: a prefab a test builds in place of art the project lacks, by path.
        public static readonly System.Collections.Generic.Dictionary<string, Object> TestPrefabs = new System.Collections.Generic.Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (TestPrefabs.TryGetValue(path, out var supplied)) return supplied is GameObject sg && typeof(Component).IsAssignableFrom(type) ? sg.GetComponent(type) : supplied;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in textExtensions)
                {
                    var file = Path.Combine(Application.dataPath, "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
                }
                if (type == typeof(TextAsset)) return null;
            }
            var name = Path.GetFileName(path);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // A prefab the project lacks: an empty template outside the scene (only Instantiate brings it in).
                var go = new GameObject(name, false);
                if (!typeof(Component).IsAssignableFrom(type)) return go;
                var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                foreach (var mb in go.GetComponents<MonoBehaviour>()) Object.Blank(mb);
                return c;
            }
            Object asset;
            try { asset = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { asset = (Object)RuntimeHelpers.GetUninitializedObject(type); }
            asset.name = name;
            return asset;
        }

        // Sprite sheets the project lacks hold no sprites.
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }
}
