/*
 * Exposes the Canvas on its own GameObject, read once in Awake; UiRoot locates this component.
 */
using UnityEngine;

namespace SoulEngine.UI
{
    public class UiCanvas : MonoBehaviour
    {
        public Canvas Canvas;

        private void Awake()
        {
            Canvas = GetComponent<Canvas>();
        }
    }
}
