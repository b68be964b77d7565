/*
 * Each Awake overwrites the static uiRoot, then caches the first active UiCanvas on this object or
 * below it.
 */
using UnityEngine;

namespace SoulEngine.UI
{
    public class UiRoot : MonoBehaviour
    {
        public static UiRoot uiRoot;
        public UiCanvas UiCanvas;

        private void Awake()
        {
            uiRoot = this;
            UiCanvas = GetComponentInChildren<UiCanvas>();
        }
    }
}
