/*
 * Holds the active SDK, a LocalSDK created by Init, and passes analytics and vibration calls on to
 * it.
 */
namespace MimeZa
{
    public class SDKManager : Singleton<SDKManager>
    {
        public ISDK SDK { get; private set; }

        public void Init()
        {
            SDK = new LocalSDK();
            SDK.Init(CrowdDataMgr.UserData.UserName);
        }

        /// <summary>
        /// An analytics event.
        /// </summary>
        public void Event(string evt)
        {
            // SDK is null until Init has run.
            SDK.UmengEvent(evt);
        }

        public void Vibrate(int ms)
        {
            SDK.Vibrate(ms);
        }
    }
}
