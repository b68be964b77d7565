/*
 * Serializable, so JsonUtility can fill id and name from the SDK's JSON.
 */
namespace MimeZa
{
    [System.Serializable]
    public class SoulAdsItem
    {
        public string id;
        public string name;
    }
}
