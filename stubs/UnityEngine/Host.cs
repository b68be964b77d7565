// Stand-in for the Unity player loop (not a Unity API): frames, pointer, ground and scene builders, written for this project's callers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        internal static readonly List<Object> Destroying = new List<Object>();
        internal static readonly List<(MonoBehaviour Target, string Method, double At, long Seq)> Invokes =
            new List<(MonoBehaviour, string, double, long)>();

        private static readonly Dictionary<(Type, string), (MethodInfo, bool)> _messages =
            new Dictionary<(Type, string), (MethodInfo, bool)>();
        private static long _invokeSeq;

        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.transform._parent == null)
                {
                    Object.DestroyNow(go);
                }
            }
            Objects.Clear();
            Behaviours.Clear();
            Destroying.Clear();
            Invokes.Clear();
            SceneManager.Clear();
            Resources.Cache.Clear();
            PlayerPrefs._values = null;
            Time.Reset();
            Input.Reset();
            Physics.Clear();
            AI.NavMesh.SetGround(0, 0, 0, 0, 0);
            DG.Tweening.TweenRunner.Clear();
        }

        public static void Frame(float deltaTime)
        {
            SceneManager.LoadPending();
            Time.Advance(deltaTime);
            Input.Advance();
            // Only Start and Update are sent from this loop; Unity's player loop also sends
            // FixedUpdate and LateUpdate, which no behaviour gets here.
            foreach (var b in Behaviours.ToArray())
            {
                if (b._live && !b._started)
                {
                    b._started = true;
                    b.Send("Start");
                }
            }
            foreach (var b in Behaviours.ToArray())
            {
                if (b._live && b._started)
                {
                    b.Send("Update");
                }
            }
            AI.NavMeshAgent.StepAll(deltaTime);
            // Bodies and contacts step once per frame with the frame's own delta, after every
            // Update, whereas Unity steps physics on its fixed timestep ahead of Update.
            Rigidbody.StepAll(deltaTime);
            Physics.StepContacts();
            RunInvokes();
            DG.Tweening.TweenRunner.Step(deltaTime);
            while (Destroying.Count > 0)
            {
                var batch = Destroying.ToArray();
                Destroying.Clear();
                foreach (var obj in batch)
                {
                    Object.DestroyNow(obj);
                }
            }
            Purge();
        }

        public static void SetPointer(bool held, Vector2 position)
        {
            Input.Held = held;
            Input.mousePosition = new Vector3(position.x, position.y, 0);
        }

        public static void SetGround(float minX, float minZ, float maxX, float maxZ, float spacing)
        {
            AI.NavMesh.SetGround(minX, minZ, maxX, maxZ, spacing);
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Builders[name] = build;
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                (c as Behaviour)?.Refresh();
            }
            foreach (var child in go.transform._children.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void Purge()
        {
            Objects.RemoveAll(go => go._destroyed);
            Behaviours.RemoveAll(b => b._destroyed);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            Invokes.Add((target, method, Time.Now + delay, _invokeSeq++));
        }

        // Invokes due now that were asked for before this step (one asked for now waits a frame).
        private static void RunInvokes()
        {
            long last = _invokeSeq;
            while (true)
            {
                int i = Invokes.FindIndex(x => x.At <= Time.Now + 1e-6 && x.Seq < last);
                if (i < 0)
                {
                    break;
                }
                var due = Invokes[i];
                Invokes.RemoveAt(i);
                if (due.Target)
                {
                    due.Target.Send(due.Method);
                }
            }
        }

        // The most derived method of that name (any access) taking no argument or one.
        internal static (MethodInfo, bool) Message(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out var found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found.Item1 == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = (m, m.GetParameters().Length == 1);
                        break;
                    }
                }
            }
            _messages[(type, name)] = found;
            return found;
        }
    }
}
