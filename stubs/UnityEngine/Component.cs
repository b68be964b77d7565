// Stand-in for Unity's Component, Behaviour and MonoBehaviour (messages by reflection, Invoke), written for this project's callers.
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        /// <summary>
        /// A plain string comparison, so a tag that is not defined simply gives false here, while
        /// Unity also reports an error for a tag not defined in the project.
        /// </summary>
        public bool CompareTag(string tag) => _gameObject.tag == tag;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        internal bool _awoken;
        internal bool _live;
        internal bool _started;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Refresh();
                }
            }
        }

        // Awake the first time the object is active, then OnEnable/OnDisable as the state changes.
        internal void Refresh()
        {
            if (_destroyed)
            {
                return;
            }
            if (!_awoken && _gameObject.activeInHierarchy)
            {
                _awoken = true;
                Send("Awake");
            }
            bool live = _enabled && !_destroyed && _gameObject.activeInHierarchy;
            if (live != _live)
            {
                _live = live;
                Send(live ? "OnEnable" : "OnDisable");
            }
        }

        internal void Kill()
        {
            if (_live)
            {
                _live = false;
                Send("OnDisable");
            }
            if (_awoken)
            {
                Send("OnDestroy");
            }
        }

        internal void Send(string message, object arg = null)
        {
            var (method, takesArg) = Host.Message(GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, takesArg ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Host.AddInvoke(this, methodName, time);

        public void CancelInvoke() => Host.Invokes.RemoveAll(x => ReferenceEquals(x.Target, this));
    }
}
