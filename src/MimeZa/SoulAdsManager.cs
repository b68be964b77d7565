/*
 * Shows one cross-promotion item when the SDK allows it. The SDK's JSON list is parsed, its first
 * item goes to the given SoulAdsUI, and the show is reported. The UI is kept so CloseSoulAds can
 * hide it.
 */
using UnityEngine;

namespace MimeZa
{
    /// <summary>
    /// Shows the first cross-promotion item of the SDK's list.
    /// </summary>
    public class SoulAdsManager : Singleton<SoulAdsManager>
    {
        private SoulAdsUI _ui;

        public void ShowSoulAds(SoulAdsUI ui)
        {
            var sdk = SDKManager.Instance.SDK;
            if (!sdk.IsShowSoulAds())
            {
                return;
            }

            var item = JsonUtility.FromJson<SoulAdsList>(sdk.GetSoulAdsInfo()).data[0];
            _ui = ui;
            ui.Show(item);
            sdk.SoulAdsShowReport(item.id);
        }

        public void CloseSoulAds()
        {
            if (_ui != null)
            {
                _ui.gameObject.SetActive(false);
                // Cleared, so a second close does nothing.
                _ui = null;
            }
        }
    }
}
