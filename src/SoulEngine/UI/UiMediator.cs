using UnityEngine;

namespace SoulEngine.UI
{
    /// <summary>
    /// Screen logic that sits beside a UiPanel on the same GameObject.
    /// </summary>
    public class UiMediator : MonoBehaviour
    {
        public UiPanel Panel;

        protected virtual void Awake()
        {
            Panel = GetComponent<UiPanel>();
        }

        protected virtual void Start()
        {
        }

        protected virtual void Update()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
