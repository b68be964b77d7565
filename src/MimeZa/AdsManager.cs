using System;

namespace MimeZa
{
    public class AdsManager : Singleton<AdsManager>
    {
        private Action<string> _callback;

        /// <summary>
        /// The callback gets the placement that the SDK reports finished. Placements ending in
        /// _chaping are interstitials, _shiping rewarded videos, the others banners.
        /// </summary>
        public void ShowAds(string placement, Action<string> callback = null)
        {
            _callback = callback;
            var type = placement.EndsWith("_chaping") ? "interstitial" : placement.EndsWith("_shiping") ? "video" : "banner";
            SDKManager.Instance.SDK.ShowAds(placement, type);
        }

        /// <summary>
        /// Called by the SDK when an ad has finished.
        /// </summary>
        public void OnAdsFinished(string placement)
        {
            var callback = _callback;
            _callback = null;
            if (callback != null)
            {
                callback(placement);
            }
        }

        public bool AdsReady(string placement)
        {
            return SDKManager.Instance.SDK.CanShowAds(placement);
        }
    }
}
