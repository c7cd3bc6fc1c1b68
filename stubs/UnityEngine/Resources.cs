// Stand-in for the Unity engine: Resources.Load from the Resources folder beside the program, and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    // Files under <program folder>/Resources load as the engine would: the path as the code writes it, plus
    // any extension. Images (.png) become Texture2D, other files TextAsset. Art that the project doesn't hold
    // (prefabs, textures, sprites, sounds, materials) loads as a blank placeholder; missing text gives null.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        // Folders whose assets are images in the game, so an untyped Load of a missing one gives a texture.
        static readonly string[] s_ImageFolders = { "player/gong/", "player/texture/", "skill/", "image/" };

        public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + "|" + path.Replace('\\', '/').ToLowerInvariant();
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out Object cached) && cached != null) return cached;
                // A missing asset gives null in Unity, but here art types get a blank placeholder
                // from Placeholder, and that placeholder is cached like a real asset.
                Object o = LoadFile(path, type) ?? Placeholder(path, type);
                if (o != null) s_Cache[key] = o;
                return o;
            }
        }

        // Drops the asset, so the next Load reads it afresh.
        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_Cache)
                foreach (string k in new List<string>(s_Cache.Keys))
                    if (ReferenceEquals(s_Cache[k], assetToUnload)) s_Cache.Remove(k);
        }

        static Object LoadFile(string path, Type type)
        {
            string file = Find(path);
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            byte[] data = File.ReadAllBytes(file);
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
            {
                var tex = new Texture2D(0, 0) { name = name };
                tex.LoadPng(data);
                if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                return type.IsInstanceOfType(tex) ? tex : null;
            }
            var ta = new TextAsset(data, name);
            return type.IsInstanceOfType(ta) ? ta : null;
        }

        // Walks the path segment by segment, exact names first, then ignoring case and extension.
        static string Find(string path)
        {
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            string dir = root;
            if (!Directory.Exists(dir)) return null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = null;
                    foreach (string d in Directory.GetDirectories(dir))
                        if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; break; }
                    if (next == null) return null;
                }
                dir = next;
            }
            string last = parts[parts.Length - 1];
            string exact = Path.Combine(dir, last);
            // A path written with its extension finds the file here, whereas Unity expects the
            // extension to be left out and gives null.
            if (File.Exists(exact)) return exact;
            string[] files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files) if (Path.GetFileNameWithoutExtension(f) == last) return f;
            foreach (string f in files) if (string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)) return f;
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            string p = path.Replace('\\', '/').Trim('/');
            string name = p.Substring(p.LastIndexOf('/') + 1);
            if (type == typeof(Object))
            {
                string lower = p.ToLowerInvariant();
                foreach (string f in s_ImageFolders) if (lower.StartsWith(f, StringComparison.Ordinal)) type = typeof(Texture2D);
                if (type == typeof(Object)) type = typeof(GameObject);
            }
            if (type == typeof(GameObject)) return EngineLoop.MakePrefab(new GameObject(name));
            if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(0, 0) { name = name };
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(0, 0) { name = name }, new Rect(0, 0, 0, 0), new Vector2(0.5f, 0.5f));
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Material)) return new Material { name = name };
            if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
            return null;
        }
    }
}
