/*
 * Exercises menu screens through the GameTest harness: settings toggles, the skin list, the
 * upgrade and double-reward ads, the banner and the cross-promotion widget. Tests seed
 * CrowdDataMgr.UserData or LocalSDK before Launch and find SDK calls as substrings of the text
 * Captured returns. Closed panels are checked with == null, which relies on Unity's overloaded
 * equality for destroyed objects.
 */
using System;
using System.Linq;
using MimeZa;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Colour for a skin id, parsed from column 2 of its SkinConfig row, so it can be compared with
    /// the player's colour.
    /// </summary>
    private static Color Skin(int id) => ConfigMgr.SkinConfig[id.ToString()][2].ConvertToColor();

    [Fact]
    public void Settings_TogglesSavesAndCloses()
    {
        Launch();
        Program.Click(Menu, "Btn_Setting");
        var s = Menu.GetChildPanel<UISettingPanel>();
        // The panel opens at scale 0 and tweens to 1 within 0.5 s.
        Assert.Equal(0, s.Tr_tween.localScale.x);
        var music = SSoundManager.Instance.LoopAudioSourc;
        // Turning both toggles off sets both flags to 0, mutes the music and moves both knobs to x
        // 30. Turning sound back on resumes the music and moves its knob to -30.
        Program.Click(s, "Btn_sound");
        Program.Click(s, "Btn_shake");
        Program.Run(0.5f);
        Assert.Equal(1, s.Tr_tween.localScale.x, 3);
        Assert.Equal((0, 0), (CrowdDataMgr.UserData.SoundOpen, CrowdDataMgr.UserData.ShockOpen));
        Assert.True(music.mute && s.Obj_SoundClose.activeSelf && !s.Obj_ShakeOpen.activeSelf);
        Assert.Equal((30f, 30f), (s.RectTr_sound.anchoredPosition.x, s.RectTr_shake.anchoredPosition.x));
        Program.Click(s, "Btn_sound");
        Program.Run(0.5f);
        Assert.Equal(1, CrowdDataMgr.UserData.SoundOpen);
        Assert.True(!music.mute && music.isPlaying && s.Obj_SoundOpen.activeSelf);
        Assert.Equal(-30f, s.RectTr_sound.anchoredPosition.x);
        // Btn_Close and the background button each destroy the panel one frame later.
        Program.Click(s, "Btn_Close");
        Host.Frame(Program.FrameTime);
        Assert.True(s == null);
        Program.Click(Menu, "Btn_Setting");
        s = Menu.GetChildPanel<UISettingPanel>();
        Program.Click(s, "Btn_bgClose");
        Host.Frame(Program.FrameTime);
        Assert.True(s == null);
    }

    [Fact]
    public void Skins_ListPreviewEquipAndRestore()
    {
        // Skins 0 and 2 are owned, and skin 4 is not.
        CrowdDataMgr.UserData.OwnSkins = "0,2";
        Launch();
        var menu = Menu;
        Program.Click(menu, "Btn_Skin");
        Program.Run(0.5f);
        // Opening skins slides the bottom anchor down by 630 within 0.5 s, and closing puts it
        // back at bottomPos.
        Assert.Equal(menu.bottomPos - 630, menu.Obj_Anchor_Bottom.transform.localPosition.y, 2);
        var p = menu.GetChildPanel<UiSkinPanel>();
        Assert.Equal(ConfigMgr.SkinConfig.Count, p.Tr_Grid.childCount);
        bool On(int id, string part) => p.Tr_Grid.Find(id + "/" + part).gameObject.activeSelf;
        void Pick(int id) => p.Tr_Grid.Find(id + "/Btn_Bg").GetComponent<Button>().onClick.Invoke();
        // The grid has one entry per config row. Skin 0 is marked in use, owned skin 2 shows
        // Defalut1, and unowned skin 4 shows Defalut2.
        Assert.True(On(0, "Obj_using") && On(2, "Btn_Bg/Defalut1") && !On(2, "Obj_using") && On(4, "Btn_Bg/Defalut2"));
        Pick(2);
        Assert.Equal(2, CrowdDataMgr.UserData.CurSkin);
        Assert.True(On(2, "Obj_using") && !On(0, "Obj_using") && !p.Lab_Unlock.gameObject.activeSelf);
        Assert.Equal(Skin(2), Player.color);
        // Picking unowned skin 4 only previews its colour: CurSkin stays 2 and the unlock label
        // mentions 150. Closing restores skin 2's colour.
        Pick(4);
        Assert.Equal(2, CrowdDataMgr.UserData.CurSkin);
        Assert.Equal(Skin(4), Player.color);
        Assert.True(p.Lab_Unlock.gameObject.activeSelf);
        Assert.Contains("150", p.Lab_Unlock.text);
        Program.Click(p, "Btn_Close");
        Program.Run(0.5f);
        Assert.True(p == null);
        Assert.Equal(Skin(2), Player.color);
        Assert.Equal(menu.bottomPos, menu.Obj_Anchor_Bottom.transform.localPosition.y, 2);
    }

    [Fact]
    public void Skins_EveryThirdOpeningShowsAd()
    {
        Launch();
        // Six open-and-close cycles, where only the third and sixth log the dianpifu_chaping
        // interstitial.
        var ads = Enumerable.Range(0, 6).Select(_ => Captured(() =>
        {
            Program.Click(Menu, "Btn_Skin");
            Program.Run(0.3f);
            Program.Click(Menu.GetChildPanel<UiSkinPanel>(), "Btn_Close");
            Program.Run(0.5f);
        }).Contains("[SDK] show interstitial ad dianpifu_chaping"));
        Assert.Equal(new[] { false, false, true, false, false, true }, ads);
    }

    [Fact]
    public void Upgrade_AdBoostsOneMatchOnly()
    {
        CrowdDataMgr.UserData.Level = 3;
        Launch();
        var menu = Menu;
        // At level 3 the menu crowd is 2, and the upgrade ad adds 10 and hides its button.
        Assert.Equal(2, Player.followers.Count);
        Assert.True(menu.Obj_upgrade.activeSelf);
        Program.Click(menu, "Btn_upgrade");
        Assert.Equal(12, Player.followers.Count);
        Assert.False(menu.Obj_upgrade.activeSelf);
        var play = StartMatch();
        Assert.True(Player.followers.Count >= 12);
        // After a result-1 end and Continue, the crowd drops back to Level - 1 and the button
        // returns, so the bonus lasts one match only.
        play.Mediator.EndGame(1);
        Host.Frame(Program.FrameTime);
        Program.Click(Program.Panel<UiSettlementPanel>(), "Btn_Continue");
        Program.Run(4);
        Assert.Equal(CrowdDataMgr.UserData.Level - 1, Player.followers.Count);
        Assert.True(Menu.Obj_upgrade.activeSelf);
    }

    [Fact]
    public void DoubleReward_AddsMatchExperienceAgain()
    {
        Launch();
        StartMatch().Mediator.EndGame(1);
        var s = Program.Panel<UiSettlementPanel>();
        var exp = CrowdDataMgr.UserData.CurExp;
        Assert.True(exp > 0 && s.Btn_DounbleAward.gameObject.activeSelf);
        Program.Click(s, "Btn_DounbleAward");
        // Doubling adds the match reward once more, shows it as "+exp" in the award tip and hides
        // the button.
        Assert.Equal(2 * exp, CrowdDataMgr.UserData.CurExp);
        Assert.Equal("+" + exp, s.GetChildPanel<UiTipsAwardPanel>().Lab_Award.text);
        Assert.False(s.Btn_DounbleAward.gameObject.activeSelf);

        // A loss grants one point, and the ad doubles it.
        Launch();
        // Ending with result 2 and an AI leader as the killer takes the losing path.
        StartMatch().Mediator.EndGame(2, GameManager.Instance.allLeaders.First(l => !l.isPlayerControll));
        s = Program.Panel<UiSettlementPanel>();
        exp = CrowdDataMgr.UserData.CurExp;
        Program.Click(s, "Btn_DounbleAward");
        Assert.Equal(exp + 1, CrowdDataMgr.UserData.CurExp);
        Assert.Equal("+1", s.GetChildPanel<UiTipsAwardPanel>().Lab_Award.text);
    }

    [Fact]
    public void Banner_ShownOnlyOnceAMatchWasPlayed()
    {
        // No banner on launch until PlayGameCount is at least 1.
        Assert.DoesNotContain("ad banner", Captured(Launch));
        CrowdDataMgr.UserData.PlayGameCount = 1;
        Assert.Contains("[SDK] show banner ad banner", Captured(Launch));
    }

    [Fact]
    public void CrossPromotion_ShowsReportsOpensAndHides()
    {
        // An empty data list keeps the widget hidden. One entry shows it, logs it as shown by id,
        // labels it by name, and its icon opens the game by id.
        LocalSDK.SoulAdsJson = "{\"data\":[]}";
        Launch();
        Assert.False(Menu.Obj_SoulAdsUI.gameObject.activeSelf);
        LocalSDK.SoulAdsJson = "{\"data\":[{\"id\":\"x\",\"name\":\"y\"}]}";
        Assert.Contains("[SDK] soul ad shown x", Captured(Launch));
        var ui = Menu.Obj_SoulAdsUI;
        Assert.True(ui.gameObject.activeSelf);
        Assert.Equal("y", ui.transform.Find("AdsName").GetComponent<Text>().text);
        var icon = ui.transform.Find("AdsIcon").GetComponent<Button>();
        Assert.Contains("[SDK] open ad game x", Captured(icon.onClick.Invoke));
        StartMatch();
        // Starting a match hides the widget.
        Assert.False(ui.gameObject.activeSelf);
    }
}
