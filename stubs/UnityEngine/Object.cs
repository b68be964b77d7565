// Stand-in for Unity's UnityEngine.Object (names, Instantiate, Destroy, find, destroyed-is-null), written for this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        internal bool _destroyed;

        public string name
        {
            get => Owner._name;
            set => Owner._name = value;
        }

        private Object Owner => this is Component c ? c.gameObject : this;

        // Unity's overloads: a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        // Deferred to the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Host.Destroying.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A child walks up and marks its root here, whereas Unity's DontDestroyOnLoad works
            // only for root objects or components on them.
            var t = target is GameObject go ? go.transform : ((Component)target).transform;
            while (t._parent != null)
            {
                t = t._parent;
            }
            t.gameObject._keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Components (or GameObjects) on active scene objects.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Host.Objects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    list.Add(g);
                }
                foreach (var c in go._components)
                {
                    if (c is T t)
                    {
                        list.Add(t);
                    }
                }
            }
            return list.ToArray();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            // Destroying a Transform falls through both branches and does nothing, where Unity
            // refuses it with an error.
            if (obj is GameObject go)
            {
                go.transform.Detach();
                DestroyTree(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                (c as Behaviour)?.Kill();
                c.gameObject._components.Remove(c);
                c._destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                (c as Behaviour)?.Kill();
                c._destroyed = true;
            }
            go._activeSelf = false;
            go._destroyed = true;
            foreach (var child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        // Copies the whole tree as an inactive template first, then makes it live so that Awake and
        // OnEnable run once every copy and field exists.
        private static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation)
            where T : Object
        {
            var src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<GameObject>();
            var root = CloneTree(src, parent, map, made);
            root._name = src._name + "(Clone)";
            if (place)
            {
                root.transform.localPosition = position;
                root.transform.localRotation = rotation;
            }
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            foreach (var go in made)
            {
                go.Register();
            }
            Host.RefreshTree(root);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<GameObject> made)
        {
            var go = new GameObject(src._name, true) { tag = src.tag, _activeSelf = src._activeSelf };
            made.Add(go);
            var t = src.transform is RectTransform ? go.transform.ToRect() : go.transform;
            t.CopyLocal(src.transform);
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[src] = go;
            map[src.transform] = t;
            foreach (var c in src._components)
            {
                if (!(c is Transform))
                {
                    map[c] = go.Add(c.GetType());
                }
            }
            foreach (var child in src.transform._children)
            {
                CloneTree(child.gameObject, t, map, made);
            }
            return go;
        }

        // Public and [SerializeField] fields: values, strings, object references (into the copy when
        // they point inside the copied tree), arrays and lists of those. Other classes keep the
        // new instance's own value.
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to)._enabled = b._enabled;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly;
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var f in type.GetFields(flags))
                {
                    // A public field marked [NonSerialized] is still copied here, while Unity
                    // leaves it at the new instance's value; fields of [Serializable] classes keep
                    // the new instance's value here, though Unity copies them.
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly
                        && Copyable(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        private static bool Copyable(Type type)
        {
            if (type.IsArray)
            {
                return Copyable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Copyable(type.GetGenericArguments()[0]);
            }
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var copy) ? copy : o;
            }
            if (value is IList list)
            {
                var copy = (IList)(value is Array a ? a.Clone() : Activator.CreateInstance(value.GetType(), list));
                for (int i = 0; i < copy.Count; i++)
                {
                    copy[i] = CopyValue(copy[i], map);
                }
                return copy;
            }
            return value;
        }
    }
}
