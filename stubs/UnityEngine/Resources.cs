// Stand-in for Unity's Resources (with a text prefab format), TextAsset, AudioClip and Sprite, written for this project's callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static Dictionary<string, Type> _types;

        // <build output>/Resources/<path>.*: a GameObject from .prefab, a TextAsset from a text file,
        // an AudioClip or a Sprite from any file; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            var key = typeof(T).Name + ":" + path;
            if (!Cache.TryGetValue(key, out var asset))
            {
                Cache[key] = asset = LoadFile(path, typeof(T));
            }
            return asset as T;
        }

        private static Object LoadFile(string path, Type type)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*") : new string[0];
            string Pick(params string[] exts) =>
                files.FirstOrDefault(f => exts.Length == 0 || exts.Contains(Path.GetExtension(f)));
            string file;
            if (type == typeof(GameObject) && (file = Pick(".prefab")) != null)
            {
                return ParsePrefab(file);
            }
            // Only .csv, .txt and .json give a TextAsset here, while Unity also imports .bytes,
            // .xml, .yaml and other text formats.
            if (type == typeof(TextAsset) && (file = Pick(".csv", ".txt", ".json")) != null)
            {
                return new TextAsset(File.ReadAllText(file)) { name = name };
            }
            // The clip carries only its name, with no samples or length, unlike the decoded
            // AudioClip Unity gives.
            if (type == typeof(AudioClip) && Pick() != null)
            {
                return new AudioClip { name = name };
            }
            if (type == typeof(Sprite) && Pick() != null)
            {
                return new Sprite { name = name };
            }
            return null;
        }

        // One object a line, children indented two spaces: `Name [#Tag] [-] [: Component, Component]`.
        private static GameObject ParsePrefab(string file)
        {
            var stack = new List<Transform>();
            foreach (var line in File.ReadAllLines(file))
            {
                var text = line.Trim();
                if (text.Length == 0 || text[0] == '#')
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = text.Split(':', 2);
                var go = new GameObject("", true);
                var words = new List<string>();
                foreach (var word in parts[0].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (word == "-")
                    {
                        go._activeSelf = false;
                    }
                    else if (word[0] == '#')
                    {
                        go.tag = word.Substring(1);
                    }
                    else
                    {
                        words.Add(word);
                    }
                }
                go._name = string.Join(" ", words);
                if (parts.Length > 1)
                {
                    foreach (var comp in parts[1].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                    {
                        go.Add(FindType(comp));
                    }
                }
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth > 0)
                {
                    go.transform._parent = stack[depth - 1];
                    stack[depth - 1]._children.Add(go.transform);
                }
                stack.Add(go.transform);
            }
            return stack.Count > 0 ? stack[0].gameObject : null;
        }

        private static Type FindType(string name)
        {
            if (_types == null)
            {
                _types = new Dictionary<string, Type>();
                foreach (var t in typeof(Host).Assembly.GetTypes())
                {
                    if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)
                    {
                        _types.TryAdd(t.Name, t);
                    }
                }
            }
            return _types.TryGetValue(name, out var type) ? type : throw new Exception("Unknown component " + name);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }
}
