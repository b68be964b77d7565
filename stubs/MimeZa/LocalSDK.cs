// Stand-in for the phone SDK behind MimeZa.ISDK: events and vibration go to the log, every ad shows and reports itself finished, no notch, no payments.
using UnityEngine;

namespace MimeZa
{
    public class LocalSDK : ISDK
    {
        /// <summary>
        /// The cross-promotion list, JSON like {"data":[{"id":"1","name":"Game"}]}; empty until a
        /// caller sets it.
        /// </summary>
        public static string SoulAdsJson = string.Empty;

        public void Init(string userId)
        {
            Debug.Log("[SDK] init " + userId);
        }

        public void ShowAds(string name, string type)
        {
            Debug.Log("[SDK] show " + type + " ad " + name);
            AdsManager.Instance.OnAdsFinished(name);
        }

        public bool CanShowAds(string name)
        {
            return true;
        }

        public void Vibrate(int time)
        {
            Debug.Log("[SDK] vibrate " + time);
        }

        public void UmengEvent(string evt)
        {
            Debug.Log("[SDK] event " + evt);
        }

        public bool IsShowSoulAds()
        {
            return SoulAdsJson.Length > 0 && JsonUtility.FromJson<SoulAdsList>(SoulAdsJson).data.Count > 0;
        }

        public string GetSoulAdsInfo()
        {
            return SoulAdsJson;
        }

        public void GoAdsGame(string id)
        {
            Debug.Log("[SDK] open ad game " + id);
        }

        public void SoulAdsShowReport(string id)
        {
            Debug.Log("[SDK] soul ad shown " + id);
        }

        public void Pay(string userId, string productID, string goods, string price, string order)
        {
            Debug.Log("[SDK] payment unavailable: " + productID);
        }

        public bool HasNotchInScreen() => false;
        public void HideAds(string name) { }
        public int GetAdsConfig() => 0;
        public string GetMetaValue(string name) => string.Empty;
        public void ShareImage(string image) { }
        public void ShareContext(string title, string context, string url, string icon) { }
        public bool ExitGame() => false;
        public void ResetPay(string order) { }
        public void GetUserId() { }
        public string GetUserMAC() => string.Empty;
        public bool CanShowWechatAds() => false;
        public void GoWechatApp(string appid, string username) { }
    }
}
