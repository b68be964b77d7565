namespace MimeZa
{
    //初始化接口
    public interface ISDK
    {
        /// <summary>
        /// 初始化sdk
        /// </summary>
        void Init(string userId);

        /// <summary>
        /// 开启广告
        /// </summary>
        void ShowAds(string name, string type);

        /// <summary>
        /// 关闭广告
        /// </summary>
        void HideAds(string name);

        /// <summary>
        /// 是否允许出发动噢某广告
        /// </summary>
        bool CanShowAds(string name);

        /// <summary>
        /// 获得对应的广告编号
        /// </summary>
        int GetAdsConfig();

        /// <summary>
        /// 是否有刘海
        /// </summary>
        bool HasNotchInScreen();

        /// <summary>
        /// 开启震动
        /// </summary>
        void Vibrate(int time);

        /// <summary>
        /// 获得java存储数据
        /// </summary>
        string GetMetaValue(string name);

        /// <summary>
        /// 分享图片
        /// </summary>
        void ShareImage(string image);

        /// <summary>
        /// 分享文本
        /// </summary>
        void ShareContext(string title, string context, string url, string icon);

        /// <summary>
        /// 退出游戏
        /// </summary>
        bool ExitGame();

        /// <summary>
        /// 支付
        /// </summary>
        void Pay(string userId ,string productID, string goods, string price, string order);

        /// <summary>
        /// 重置支付
        /// </summary>
        void ResetPay(string order);

        /// <summary>
        /// 获得sdk的用户ID
        /// </summary>
        void GetUserId();
        /// <summary>
        /// 查看是否有候鸟广告
        /// </summary>
        bool IsShowSoulAds();
        /// <summary>
        /// 获得候鸟广告信息
        /// </summary>
        string GetSoulAdsInfo();

        /// <summary>
        /// 通过包名和url地址 前往候鸟广告游戏
        /// </summary>
        void GoAdsGame(string id);
        /// <summary>
        /// 上报候鸟广告
        /// </summary>
        void SoulAdsShowReport(string id);
        /// <summary>
        /// 获取MAC地址
        /// </summary>
        string GetUserMAC();
        /// <summary>
        /// 友盟打点
        /// </summary>
        void UmengEvent(string evt);

        /// <summary>
        /// 是否允许微信广告
        /// </summary>
        bool CanShowWechatAds();

        /// <summary>
        /// 直接打开微信小程序
        /// </summary>
        /// <param name="appid">AppID</param>
        /// <param name="username">username code</param>
        void GoWechatApp(string appid, string username);
    }
}
