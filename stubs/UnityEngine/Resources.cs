// Stand-in for Unity's Resources (UnityEngine): loads from the folder Resources/ beside the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using UnityEngine.U2D;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _cache = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (_cache.TryGetValue((path, systemTypeInstance), out Object cached) && cached)
            {
                return cached;
            }
            Object asset = LoadUncached(path, systemTypeInstance);
            if (asset != null)
            {
                _cache[(path, systemTypeInstance)] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = ResolveDirectory(path);
            if (folder == null)
            {
                return new T[0];
            }
            string root = ResolveDirectory("");
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/'))
                .Distinct()
                .Select(p => Load(p, typeof(T)) as T)
                .Where(a => a != null)
                .ToArray();
        }

        /// <summary>The request completes on a later frame; its asset is then set.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(path, typeof(T));

        public static AsyncOperation UnloadUnusedAssets()
        {
            _cache.Clear();
            var operation = new AsyncOperation();
            // The operation is already done on return and only empties the load cache, whereas
            // Unity's unload finishes on a later frame.
            operation.Complete();
            return operation;
        }

        internal static void ClearCache() => _cache.Clear();

        private static Object LoadUncached(string path, Type type)
        {
            string name = path.Split('/').Last();
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // The prefab is built even when no matching .json file is found (view is then
                // null), so this path does not return null for a missing file as Unity's Load
                // does.
                string viewFile = FindFile(path, ".json");
                JObject view = viewFile != null ? JObject.Parse(File.ReadAllText(viewFile)) : null;
                return Placeholders.CreatePrefab(type, name, view);
            }
            if (type == typeof(SpriteAtlas))
            {
                // An atlas here is a folder of that name under Resources, not a SpriteAtlas asset
                // file as in Unity.
                string folder = ResolveDirectory(path);
                return folder == null ? null : new SpriteAtlas(folder) { name = name };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = FindFile(path, ".json");
                if (file == null || type.IsAbstract)
                {
                    return null;
                }
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset, (p, t) => Load(p, t));
                return asset;
            }
            string any = FindFile(path, null);
            if (any == null)
            {
                return null;
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(File.ReadAllBytes(any)) { name = name };
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip(File.ReadAllBytes(any)) { name = name };
            }
            if (type == typeof(Sprite))
            {
                // The sprite carries only its name; the image file is never read, unlike a Unity
                // sprite with its texture and rect.
                return new Sprite { name = name };
            }
            // Any other requested type gives null here even when a matching file exists.
            return null;
        }

        /// <summary>The file `path.ext` (or `path.*` when ext is null), the folder names matched without regard to case.</summary>
        private static string FindFile(string path, string extension)
        {
            int slash = path.LastIndexOf('/');
            string folder = ResolveDirectory(slash < 0 ? "" : path.Substring(0, slash));
            if (folder == null)
            {
                return null;
            }
            string name = path.Substring(slash + 1);
            return Directory.GetFiles(folder)
                .Where(f => !f.EndsWith(".meta"))
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .Where(f => extension == null || string.Equals(Path.GetExtension(f), extension, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileNameWithoutExtension(f) == name ? 0 : 1)
                .FirstOrDefault();
        }

        private static string ResolveDirectory(string path)
        {
            string current = Engine.ResourcesPath;
            if (!Directory.Exists(current))
            {
                return null;
            }
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                string exact = Path.Combine(current, part);
                current = Directory.Exists(exact)
                    ? exact
                    : Directory.GetDirectories(current).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly string _path;
        private readonly Type _type;
        private Object _asset;

        internal ResourceRequest(string path, Type type)
        {
            _path = path;
            _type = type;
            SceneManagement.SceneManager.Enqueue(this, () => _asset = Resources.Load(_path, _type));
        }

        /// <summary>Loads at once if read before the request completed (as Unity does).</summary>
        public Object asset => isDone ? _asset : _asset = Resources.Load(_path, _type);
    }
}
