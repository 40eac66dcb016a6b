// Stand-in for Unity's Resources and TextAsset (the engine does not run here): prefabs come from
// the host's Engine.Prefabs table (else a blank template carrying the project's MonoBehaviour of
// that name), text assets from .xml files under Engine.ResourcesFolder, and art (sprites, textures,
// clips, materials, ...) is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Type> scriptTypes = new Dictionary<string, Type>();

        internal static void Clear()
        {
            prefabs.Clear();
            assets.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(Object))
            {
                if (!Engine.Prefabs.ContainsKey(path))
                {
                    TextAsset text = LoadText(path);
                    if (text != null)
                        return text;
                }
                // A path that is in neither the host's table nor the text files still gives a
                // blank GameObject here, where Unity's Resources.Load returns null for a path with
                // nothing at it.
                return Prefab(path);
            }
            if (type == typeof(GameObject))
                return Prefab(path);
            if (type == typeof(TextAsset))
                return LoadText(path);
            if (type.IsAbstract)
                return null;
            if (!assets.TryGetValue((path, type), out Object asset))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = LastPart(path);
                assets[(path, type)] = asset;
            }
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T)))
                list.Add((T)o);
            return list.ToArray();
        }

        // Every prefab of the host's table under that folder, in the table's order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = path.Trim('/');
            string prefix = folder.Length > 0 ? folder + "/" : "";
            var list = new List<Object>();
            // Only GameObjects are listed; any other type gives an empty array, unlike Unity,
            // which returns every asset of that type under the folder.
            if (systemTypeInstance != typeof(GameObject))
                return list.ToArray();
            foreach (string key in new List<string>(Engine.Prefabs.Keys))
            {
                if (!key.StartsWith(prefix, StringComparison.Ordinal))
                    continue;
                list.Add(Prefab(key));
            }
            return list.ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here, unlike Unity, which frees assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static TextAsset LoadText(string path)
        {
            if (assets.TryGetValue((path, typeof(TextAsset)), out Object cached))
                return (TextAsset)cached;
            // Only a .xml file is looked for here, unlike Unity, which also loads .txt, .json,
            // .bytes, .csv and other text files under Resources as TextAssets.
            string file = Path.Combine(Engine.ResourcesFolder, path + ".xml");
            if (!File.Exists(file))
                return null;
            var asset = new TextAsset(File.ReadAllBytes(file)) { name = LastPart(path) };
            assets[(path, typeof(TextAsset))] = asset;
            return asset;
        }

        // The prefab template of that path: built once from the host's table, else a blank object
        // named after the path carrying the project's MonoBehaviour of that name when there is one.
        static GameObject Prefab(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject cached) && !cached.destroyed)
                return cached;
            GameObject go;
            Engine.templateDepth++;
            try
            {
                if (Engine.Prefabs.TryGetValue(path, out Func<GameObject> build))
                    go = build();
                else
                {
                    string name = LastPart(path);
                    go = new GameObject(name);
                    Type script = ScriptType(name);
                    if (script != null)
                        go.AddComponent(script);
                }
                Engine.FillHierarchy(go);
            }
            finally
            {
                Engine.templateDepth--;
            }
            prefabs[path] = go;
            return go;
        }

        static string LastPart(string path)
        {
            int slash = path.LastIndexOf('/');
            return slash >= 0 ? path.Substring(slash + 1) : path;
        }

        static Type ScriptType(string name)
        {
            lock (scriptTypes)
            {
                if (scriptTypes.TryGetValue(name, out Type found))
                    return found;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic)
                        continue;
                    Type t = asm.GetType(name, false);
                    if (t != null && t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                    {
                        found = t;
                        if (asm != typeof(Object).Assembly)
                            break;
                    }
                }
                if (found != null)
                    scriptTypes[name] = found;
                return found;
            }
        }
    }
}
