/*
 * Shows one cross-promotion item and opens its game on an icon click. Show stores the item and
 * fills the name label; the click handler added in Awake passes the stored id to the SDK.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MimeZa
{
    /// <summary>
    /// One cross-promotion item: children "AdsIcon" (Image, Button) and "AdsName" (Text).
    /// </summary>
    public class SoulAdsUI : MonoBehaviour
    {
        private SoulAdsItem _item;

        private void Awake()
        {
            transform.Find("AdsIcon").GetComponent<Button>().onClick.AddListener(OnIconClick);
        }

        public void Show(SoulAdsItem item)
        {
            _item = item;
            gameObject.SetActive(true);
            transform.Find("AdsName").GetComponent<Text>().text = item.name;
        }

        private void OnIconClick()
        {
            SDKManager.Instance.SDK.GoAdsGame(_item.id);
        }
    }
}
