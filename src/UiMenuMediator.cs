/*
 * Slides the main menu's screen-edge groups in and out and keeps some menu-side counters. Awake
 * casts the base Panel to UiMenuPanel. TweenPlay uses the resting y positions that the panel
 * stores for each anchor. LoginCount records the day of month in CrowdDataMgr.UserData.
 * AdsBannerCtrl and UpgradeAds decide when the upgrade button shows and grant its reward through
 * the panel's followers field. The skin-click counter lives in CommonData, so it persists beyond
 * this object.
 */
using System;
using SoulEngine;
using MimeZa;
using SoulEngine.UI;
using DG.Tweening;

public class UiMenuMediator : UiMediator
{
    public UiMenuPanel UiMenuPanel;

    protected override void Awake()
    {
        base.Awake();
        // The cast throws if the panel this mediator is attached to is not a UiMenuPanel.
        UiMenuPanel = (UiMenuPanel) Panel;
    }

    protected override void Start()
    {
        base.Start();
    }

    public void TweenPlay(bool state, Action callback = null)
    {
        // True tweens the four anchors back to their saved y over 0.3 s. False pushes them off
        // screen over 0.2 s: the top pair rise by 200 or 230 plus TopHeight, and the bottom pair
        // drop by 630. For example, upLeftPos 400 with TopHeight 60 targets 660.
        if (state)
        {
            UiMenuPanel.Obj_Anchor_LeftUp.transform.DOLocalMoveY(UiMenuPanel.upLeftPos, 0.3f).SetEase(Ease.OutExpo);
            UiMenuPanel.Obj_Anchor_RightUp.transform.DOLocalMoveY(UiMenuPanel.upRightPos, 0.3f).SetEase(Ease.OutExpo);
            UiMenuPanel.Obj_Anchor_Bottom.transform.DOLocalMoveY(UiMenuPanel.bottomPos, 0.3f).SetEase(Ease.OutExpo);
            UiMenuPanel.Obj_Anchor_BottomRight.transform.DOLocalMoveY(UiMenuPanel.bottmRightPos, 0.3f).SetEase(Ease.OutExpo);
        }
        else
        {
            UiMenuPanel.Obj_Anchor_LeftUp.transform.DOLocalMoveY(UiMenuPanel.upLeftPos + 200 + ScreenAdapter.Instance.TopHeight, 0.2f).SetEase(Ease.OutExpo);
            UiMenuPanel.Obj_Anchor_RightUp.transform.DOLocalMoveY(UiMenuPanel.upRightPos + 230 + ScreenAdapter.Instance.TopHeight, 0.2f).SetEase(Ease.OutExpo);
            UiMenuPanel.Obj_Anchor_Bottom.transform.DOLocalMoveY(UiMenuPanel.bottomPos - 630, 0.2f).SetEase(Ease.OutExpo);
            // The callback is attached only to this tween, which lasts as long as the other three,
            // so it runs when the slide-out finishes. Showing never invokes it.
            UiMenuPanel.Obj_Anchor_BottomRight.transform.DOLocalMoveY(UiMenuPanel.bottmRightPos - 630, 0.2f).SetEase(Ease.OutExpo).OnComplete(() =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        // This toggles at once and does not wait for the tweens.
        UiMenuPanel.Obj_HideAttr.SetActive(state);
    }

    public static void LoginCount()
    {
        // The invariant M/d/yy format makes the second part the day of month: "3/7/24" splits to
        // day 7. Only that day is compared with the stored value.
        var time = DateTime.Now.ToString("M/d/yy", System.Globalization.CultureInfo.InvariantCulture);
        var timeArr = time.Split('/');
        var day = int.Parse(timeArr[1]);
        if (CrowdDataMgr.UserData.LoignTime != day)
        {
            CrowdDataMgr.UserData.LoignTime = day;
            CrowdDataMgr.UserData.LoignCount++;
        }
    }

    public void AdsBannerCtrl()
    {
        // The banner appears only after at least one game has been played.
        if (CrowdDataMgr.UserData.PlayGameCount >= 1)
        {
            AdsManager.Instance.ShowAds("banner");
        }

        // The upgrade offer shows only while the reward ad is ready and no ad bonus is held.
        // followers is set to 10 by UpgradeAds and reset to 0 when a game starts.
        UiMenuPanel.Obj_upgrade.SetActive(AdsManager.Instance.AdsReady("zhenrong_shiping") &&
                                          UiMenuPanel.followers <= 0);
    }

    public void UpgradeAds()
    {
        AdsManager.Instance.ShowAds("zhenrong_shiping", name =>
        {
            // The reward is granted only when the callback reports this same ad name.
            if (name == "zhenrong_shiping")
            {
                Log.Error(" 阵容升级回调 zhenrong_shiping ==== ");
                // Level + 9 equals the count Show later computes as Level - 1 + followers once
                // followers is 10.
                GameManager.Instance.playerLeader.InitFollowerCount(CrowdDataMgr.UserData.Level + 9, true);
                UiMenuPanel.Obj_upgrade.SetActive(false);
                UiMenuPanel.followers = 10;
            }
        });
    }

    /// <summary>
    /// 每点击三次皮肤，
    /// </summary>
    public void CheckAdsSkin()
    {
        CommonData.ClickSkinCount++;
        // The counter is reset on the third click, so every third skin click shows the
        // interstitial.
        if (CommonData.ClickSkinCount == 3)
        {
            CommonData.ClickSkinCount = 0;
            AdsManager.Instance.ShowAds("dianpifu_chaping");
        }
    }

    public void WxAds()
    {
    }
}
