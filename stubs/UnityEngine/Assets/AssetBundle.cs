// Stand-in for Unity's engine (asset loading): AssetBundle, AssetBundleManifest and Resources over plain text files.
// A bundle file lists its assets one a line: `name: Component Component` is a prefab GameObject with those components
// (types found by name in every loaded assembly), `name/child: Component` its children; `name` alone (or with text after
// the colon) is a plain asset whose type is the one asked for: GameObject, Sprite, Texture2D, TextAsset (its text is what
// follows the colon), AudioClip, AnimationClip, Material. A manifest bundle's lines are `bundle: dependency dependency`.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    internal static class AssetText
    {
        internal static List<KeyValuePair<string, string>> Parse(IEnumerable<string> lines)
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (var raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0)
                    continue;
                int colon = line.IndexOf(':');
                list.Add(colon < 0 ? new KeyValuePair<string, string>(line, null)
                    : new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
            }
            return list;
        }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        static Type ComponentType(string name)
        {
            if (s_Types.TryGetValue(name, out Type found))
                return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                        return s_Types[name] = t;
            }
            return null;
        }

        static void AddComponents(GameObject go, string components)
        {
            if (string.IsNullOrEmpty(components))
                return;
            foreach (var typeName in components.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Type t = ComponentType(typeName);
                if (t == null)
                    Debug.LogWarning("The referenced script (" + typeName + ") on this Behaviour (Game Object '" + go.name + "') is missing!");
                else
                    go.AddComponent(t);
            }
        }

        // The asset `name` of the given type from the lines, or null when no line names it.
        internal static Object Build(List<KeyValuePair<string, string>> lines, string name, Type type)
        {
            int at = lines.FindIndex(l => string.Equals(l.Key, name, StringComparison.OrdinalIgnoreCase));
            if (at < 0)
                return null;
            string assetName = lines[at].Key, rest = lines[at].Value;
            bool component = typeof(Component).IsAssignableFrom(type);
            if (type.IsAssignableFrom(typeof(GameObject)) || component)
            {
                GameObject root;
                Scene.buildingAssets++;
                try
                {
                    root = new GameObject(assetName);
                    AddComponents(root, rest);
                    string prefix = assetName + "/";
                    foreach (var line in lines)
                    {
                        if (!line.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                            continue;
                        Transform parent = root.transform;
                        foreach (var part in line.Key.Substring(prefix.Length).Split('/'))
                        {
                            Transform child = parent.Find(part);
                            if (child == null)
                            {
                                child = new GameObject(part).transform;
                                child.SetParent(parent, false);
                            }
                            parent = child;
                        }
                        AddComponents(parent.gameObject, line.Value);
                    }
                }
                finally
                {
                    Scene.buildingAssets--;
                }
                return component ? root.GetComponent(type) : root;
            }
            Object asset;
            // Textures and sprites are blank 2×2 images here, whereas a Unity bundle gives the
            // packed image itself; clips and materials come out of Blank.
            if (type == typeof(TextAsset))
                asset = new TextAsset(rest ?? "");
            else if (type == typeof(Texture2D) || type == typeof(Texture))
                asset = new Texture2D(2, 2);
            else if (type == typeof(Sprite))
                asset = Sprite.Create(new Texture2D(2, 2) { name = assetName }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else if ((asset = Blank(type)) == null)
                return null;
            asset.name = assetName;
            return asset;
        }

        // The assets with nothing to read: clips and a material; null for any other type.
        internal static Object Blank(Type type)
        {
            if (type == typeof(AudioClip))
                return new AudioClip();
            if (type == typeof(AnimationClip))
                return new AnimationClip();
            if (type == typeof(Material))
                return new Material(Shader.Find("Standard"));
            return null;
        }
    }

    public sealed class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>();

        static AssetBundle() { Host.Resetting += () => UnloadAllAssetBundles(true); }

        readonly string m_Path;
        readonly List<KeyValuePair<string, string>> m_Lines;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        bool m_Unloaded;

        AssetBundle(string path, List<KeyValuePair<string, string>> lines)
        {
            m_Path = path;
            m_Lines = lines;
            name = Path.GetFileName(path);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            string full = Path.GetFullPath(path);
            if (s_Loaded.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            if (!File.Exists(full))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle(full, AssetText.Parse(File.ReadAllLines(full)));
            s_Loaded[full] = bundle;
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            // The bundle is loaded in this very call, so the request is done at once instead of
            // finishing on a later frame as in Unity.
            return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), isDone = true, progress = 1f };
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var bundle in new List<AssetBundle>(s_Loaded.Values))
                bundle.Unload(unloadAllObjects);
        }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        // The same object for the same name and type, as long as the bundle is loaded.
        public Object LoadAsset(string name, Type type)
        {
            if (m_Unloaded || name == null)
                return null;
            string key = name.ToLowerInvariant() + "|" + type.FullName;
            if (m_Assets.TryGetValue(key, out Object cached))
                return cached;
            Object asset;
            if (type == typeof(AssetBundleManifest) || (type == typeof(Object) && name == "AssetBundleManifest"))
                asset = name == "AssetBundleManifest" ? new AssetBundleManifest(m_Lines) { name = name } : null;
            else
                asset = AssetText.Build(m_Lines, name, type);
            if (asset != null)
                m_Assets[key] = asset;
            return asset;
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            // The asset is loaded in this very call and the request is already done, unlike Unity,
            // where the request completes later.
            return new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true, progress = 1f };
        }

        // The bundle object is destroyed; unloadAllLoadedObjects also destroys the assets taken from it.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (m_Unloaded)
                return;
            m_Unloaded = m_Destroyed = true;
            s_Loaded.Remove(m_Path);
            if (unloadAllLoadedObjects)
                foreach (var asset in m_Assets.Values)
                    DestroyImmediate(asset);
            m_Assets.Clear();
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> m_Direct = new Dictionary<string, string[]>();

        internal AssetBundleManifest(List<KeyValuePair<string, string>> lines)
        {
            foreach (var line in lines)
                if (line.Key != "AssetBundleManifest")
                    m_Direct[line.Key] = (line.Value ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public string[] GetDirectDependencies(string assetBundleName)
        {
            return m_Direct.TryGetValue(assetBundleName, out string[] deps) ? (string[])deps.Clone() : new string[0];
        }

        // Dependencies of dependencies too, each once, nearest first.
        public string[] GetAllDependencies(string assetBundleName)
        {
            var all = new List<string>();
            var queue = new Queue<string>(GetDirectDependencies(assetBundleName));
            while (queue.Count > 0)
            {
                string next = queue.Dequeue();
                if (next == assetBundleName || all.Contains(next))
                    continue;
                all.Add(next);
                foreach (var d in GetDirectDependencies(next))
                    queue.Enqueue(d);
            }
            return all.ToArray();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static Resources() { Host.Resetting += () => s_Cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        // A file under dataPath/Resources with that path and any extension; a .prefab holds the bundle lines of one asset.
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Application.dataPath + "/Resources/", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir))
                return null;
            var matches = new List<string>(Directory.GetFiles(dir, file + ".*"));
            // A path given with its file extension also matches here, which Unity's Resources.Load
            // does not allow.
            if (File.Exists(full))
                matches.Insert(0, full);
            matches.Sort(StringComparer.Ordinal);
            foreach (var found in matches)
            {
                string key = found + "|" + systemTypeInstance.FullName;
                if (s_Cache.TryGetValue(key, out Object cached) && cached != null)
                    return cached;
                Object asset = FromFile(found, file, systemTypeInstance);
                if (asset != null)
                    return s_Cache[key] = asset;
            }
            return null;
        }

        static Object FromFile(string path, string name, Type type)
        {
            string ext = Path.GetExtension(path).ToLowerInvariant();
            bool image = ext == ".png" || ext == ".jpg";
            if (ext == ".prefab")
            {
                var lines = AssetText.Parse(File.ReadAllLines(path));
                return lines.Count > 0 && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
                    ? AssetText.Build(lines, lines[0].Key, type) : null;
            }
            Object asset = null;
            if (type == typeof(TextAsset) || (type == typeof(Object) && !image))
                asset = new TextAsset(File.ReadAllBytes(path));
            else if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(Object))
            {
                var tex = new Texture2D(2, 2) { name = name };
                tex.LoadImage(File.ReadAllBytes(path));
                asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else
                asset = AssetText.Blank(type);
            if (asset != null)
                asset.name = name;
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unity unloads every asset that nothing references, over later frames, while this
            // stub only empties its own cache and hands back an operation that is already done.
            s_Cache.Clear();
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Unity frees the asset's memory, while this stub only drops the asset from its cache,
            // so the object itself stays as it was.
            foreach (var pair in new List<KeyValuePair<string, Object>>(s_Cache))
                if (ReferenceEquals(pair.Value, assetToUnload))
                    s_Cache.Remove(pair.Key);
        }
    }
}
