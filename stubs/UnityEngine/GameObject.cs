// Stand-in for Unity's UnityEngine.GameObject, written for this project's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _template;
        internal bool _keep;

        public GameObject(string name) : this(name, false)
        {
        }

        // A template (a loaded prefab or a copy in the making) is in no scene and never active.
        internal GameObject(string name, bool template)
        {
            _name = name;
            _template = template;
            _components.Add(new Transform { _gameObject = this });
            if (!template)
            {
                Host.Objects.Add(this);
            }
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform => (Transform)_components[0];

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            !_template && _activeSelf && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);

        // Active objects only; "a/b" is a path from an object named a.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/', 2);
            foreach (var go in Host.Objects.ToArray())
            {
                if (!go.activeInHierarchy || go._name != parts[0])
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                var t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf != value)
            {
                _activeSelf = value;
                Host.RefreshTree(this);
            }
        }

        /// <summary>
        /// Any string is compared as it stands, so an undefined tag just gives false, unlike Unity,
        /// which also reports an error for a tag the project does not define.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        public T GetComponent<T>()
        {
            foreach (var c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        // This object whatever its state, then children that are active themselves, depth first.
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform._children)
            {
                if (found != null)
                {
                    break;
                }
                if (child.gameObject._activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        // Calls the message on every enabled MonoBehaviour here (h1b's physics uses it).
        internal void SendMessageToBehaviours(string message, object arg)
        {
            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour b && b._enabled && !b._destroyed)
                {
                    b.Send(message, arg);
                }
            }
        }

        internal Component Add(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(RectTransform) ? transform.ToRect() : transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (!_template && c is Behaviour b)
            {
                Host.Behaviours.Add(b);
                b.Refresh();
            }
            return c;
        }

        // A finished copy joins the scene.
        internal void Register()
        {
            _template = false;
            Host.Objects.Add(this);
            foreach (var c in _components)
            {
                if (c is Behaviour b)
                {
                    Host.Behaviours.Add(b);
                }
            }
        }
    }
}
