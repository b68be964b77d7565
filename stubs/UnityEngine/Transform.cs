// Stand-in for Unity's Transform and RectTransform, written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public int childCount => _children.Count;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get => _parent == null
                ? localPosition
                : _parent.position + _parent.rotation * Mul(_parent.WorldScale, localPosition);
            set => localPosition = _parent == null
                ? value
                : Div(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.WorldScale);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        private Vector3 WorldScale => _parent == null ? localScale : Mul(_parent.WorldScale, localScale);

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            var scale = WorldScale;
            Detach();
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = parent == null ? scale : Div(scale, parent.WorldScale);
            }
            Host.RefreshTree(gameObject);
        }

        public Transform GetChild(int index) => _children[index];

        // Path of child names ("a/b"), inactive children included.
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t._children.Find(c => c.gameObject._name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        /// <summary>
        /// A root transform is left where it is, unlike Unity, which moves a root object to the top
        /// of its scene.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent._children.Insert(0, this);
            }
        }

        internal void Detach()
        {
            _parent?._children.Remove(this);
            _parent = null;
        }

        internal virtual void CopyLocal(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
        }

        // Swaps this plain Transform for a RectTransform in the same place of the tree.
        internal RectTransform ToRect()
        {
            if (this is RectTransform rect)
            {
                return rect;
            }
            rect = new RectTransform { _gameObject = _gameObject, _parent = _parent, _children = _children };
            rect.CopyLocal(this);
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = rect;
            }
            foreach (var child in _children)
            {
                child._parent = rect;
            }
            _gameObject._components[0] = rect;
            return rect;
        }

        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        // A zero scale gives zero rather than infinity.
        private static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }

    public class RectTransform : Transform
    {
        private Vector2 _sizeDelta;

        /// <summary>
        /// Reads and writes localPosition directly, since this stub has no anchors or pivot; in
        /// Unity the anchored position is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector3 anchoredPosition3D
        {
            get => localPosition;
            set => localPosition = value;
        }

        // A canvas is sized by the screen.
        public Vector2 sizeDelta
        {
            get => GetComponent<Canvas>() != null ? new Vector2(Screen.width, Screen.height) : _sizeDelta;
            set => _sizeDelta = value;
        }

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            if (from is RectTransform rect)
            {
                _sizeDelta = rect._sizeDelta;
            }
        }
    }
}
