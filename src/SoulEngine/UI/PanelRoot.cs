using UnityEngine;

namespace SoulEngine.UI
{
    /// <summary>
    /// On the UI root: WinPanel holds the screens, PopPanel the popups above them.
    /// </summary>
    public class PanelRoot : MonoBehaviour
    {
        public static UiPanel WinPanel;
        public static UiPanel PopPanel;

        private void Awake()
        {
            WinPanel = transform.GetChildByName("WinPanel").GetComponent<UiPanel>();
            PopPanel = transform.GetChildByName("PopPanel").GetComponent<UiPanel>();
        }
    }
}
