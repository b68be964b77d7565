using MimeZa;
using UnityEngine;

namespace SoulEngine.UI
{
    /// <summary>
    /// Keeps the top UI groups clear of a screen notch.
    /// </summary>
    public class ScreenAdapter : Singleton<ScreenAdapter>
    {
        private const float NotchHeight = 80;

        public float TopHeight
        {
            get { return SDKManager.Instance.SDK.HasNotchInScreen() ? NotchHeight : 0; }
        }

        /// <summary>
        /// Moves tr down by the notch height plus extra.
        /// </summary>
        public void ChangeTopAchor(Transform tr, float extra)
        {
            Vector3 pos = tr.localPosition;
            pos.y -= TopHeight + extra;
            tr.localPosition = pos;
        }
    }
}
