/*
 * Gives screens and popups a shared base: Awake walks the whole hierarchy below the panel and
 * stores components under their GameObject names by prefix. It also hooks each Btn_ button to the
 * overridable BtnClick. Subclasses call base.Awake first and then read their fields back out of
 * UIComponents by exact name, casting to the type that prefix stores. Panels show and hide by
 * toggling their GameObject and end with Close or CloseImmediate. They can also load child panels
 * from Resources and find them again by type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SoulEngine.UI
{
    /// <summary>
    /// Base of every screen and popup. Awake indexes the descendants by name prefix and sends each
    /// Btn_ button's click to BtnClick.
    /// </summary>
    public class UiPanel : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the full GameObject name, and only names with a known prefix are added. A later
        /// descendant with the same name overwrites the earlier entry, but the earlier button keeps
        /// its listener.
        /// </summary>
        public Dictionary<string, object> UIComponents = new Dictionary<string, object>();

        protected virtual void Awake()
        {
            Collect(transform);
        }

        private void Collect(Transform parent)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                string n = child.name;
                if (n.StartsWith("Btn_"))
                {
                    Button button = child.GetComponent<Button>();
                    // The lambda captures this iteration's button, so each listener passes its own
                    // GameObject to BtnClick.
                    button.onClick.AddListener(() => BtnClick(button.gameObject));
                    UIComponents[n] = button;
                }
                else if (n.StartsWith("Lab_"))
                {
                    UIComponents[n] = child.GetComponent<Text>();
                }
                else if (n.StartsWith("Img_"))
                {
                    UIComponents[n] = child.GetComponent<Image>();
                }
                else if (n.StartsWith("Input_"))
                {
                    UIComponents[n] = child.GetComponent<InputField>();
                }
                else if (n.StartsWith("Tr_"))
                {
                    UIComponents[n] = child;
                }
                else if (n.StartsWith("RectTr_"))
                {
                    UIComponents[n] = child.GetComponent<RectTransform>();
                }
                else if (n.StartsWith("Obj_"))
                {
                    UIComponents[n] = child.gameObject;
                }
                // Recursion runs for every child, prefixed or not, so prefixed objects nested
                // under unprefixed ones are found too. The order is depth-first, with each parent
                // before its children.
                Collect(child);
            }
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

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Called with the button's GameObject on every Btn_ click; screens override it.
        /// </summary>
        public virtual void BtnClick(GameObject btn)
        {
        }

        public void Close()
        {
            // Destroy takes effect at the end of the frame, so the panel stays visible and keeps
            // running for the rest of this frame.
            Destroy(gameObject);
        }

        /// <summary>
        /// Destroys the panel; with hideFirst it also disappears at once instead of at the end of
        /// the frame.
        /// </summary>
        public void CloseImmediate(bool hideFirst = true)
        {
            if (hideFirst)
            {
                gameObject.SetActive(false);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Instantiating under this panel keeps the prefab's local transform values. If the prefab
        /// is active, the new panel's Awake has already run and filled its UIComponents by the time
        /// this returns.
        /// </summary>
        public T NewChildPanel<T>(string path, LoadType type = LoadType.Resources) where T : UiPanel
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            return Instantiate(prefab, transform).GetComponent<T>();
        }

        /// <summary>
        /// The first T below this panel, hidden ones included.
        /// </summary>
        public T GetChildPanel<T>() where T : UiPanel
        {
            return FindBelow<T>(transform);
        }

        /// <summary>
        /// Each child is checked before its own subtree, and the panel itself is never checked.
        /// With children A (whose child X has T) and B (which has T), X is returned. Null comes
        /// back when nothing matches.
        /// </summary>
        private static T FindBelow<T>(Transform parent) where T : UiPanel
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform child = parent.GetChild(i);
                T found = child.GetComponent<T>();
                if (found == null)
                {
                    found = FindBelow<T>(child);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
