// Stand-in for Unity's UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode), written for this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static string _pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Happens at the start of the next Host.Frame.
        public static void LoadScene(string sceneName)
        {
            _pending = sceneName;
        }

        // Drops every root object not kept by DontDestroyOnLoad, builds the scene, tells the listeners.
        internal static void LoadPending()
        {
            if (_pending == null)
            {
                return;
            }
            var name = _pending;
            _pending = null;
            foreach (var go in Host.Objects.ToArray())
            {
                if (go.transform._parent == null && !go._keep)
                {
                    Object.DestroyNow(go);
                }
            }
            Host.Purge();
            if (!Builders.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene not registered: " + name);
                return;
            }
            build();
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            Builders.Clear();
            _pending = null;
            sceneLoaded = null;
        }
    }
}
