/*
 * Exercises framework pieces through what they visibly do: a repeating timer driven by Host.Frame,
 * owner-keyed typed event dispatch, saved user data read again after Host.Reset, skin unlocking
 * with its notices, and a UI panel that indexes its children and routes clicks. Each test builds
 * its own objects and listeners, after GameTest's constructor has wiped saved data and seeded the
 * random source.
 */
using System.Collections.Generic;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests : GameTest
{
    /// <summary>
    /// Keeps the last button passed to BtnClick, so a test can see where Program.Click was routed.
    /// </summary>
    private class TestPanel : UiPanel
    {
        public GameObject Clicked;

        public override void BtnClick(GameObject btn)
        {
            Clicked = btn;
        }
    }

    [Fact]
    public void Timer_StepsExactlyUpToTotalThenStops()
    {
        Host.Reset();
        var timer = new GameObject("T").AddComponent<Timer>();
        var times = new List<float>();
        // Total 3 and step 1: each call records the timer's CurrentTime at the moment it fires.
        timer.StartInvokeRepeating(3, 1, () => times.Add(timer.CurrentTime));
        for (var i = 0; i < 150; i++)
        {
            Host.Frame(Program.FrameTime);
        }
        // A further 2.5 seconds must add no fourth call, because the assertion expects exactly the
        // times 1, 2 and 3.
        Host.Frame(2.5f);
        Assert.Equal(new List<float> { 1, 2, 3 }, times);
    }

    [Fact]
    public void EventControl_TypedDispatch_RemovalByOwner()
    {
        var a = new object();
        var b = new object();
        var log = new List<string>();
        EventControl.AddListener<int>(a, "E", x => log.Add("a" + x));
        EventControl.AddListener(a, "F", () => log.Add("aF"));
        EventControl.AddListener<int>(b, "E", x => log.Add("b" + x));
        EventControl.AddListener<string>(b, "E", s => log.Add("bs"));
        // The int payload reaches the int listeners of both owners but not b's string listener,
        // which is why "bs" never appears in the log.
        EventControl.Dispatch(null, "E", 5);
        // Removal is by owner and covers every event name, so a's "F" listener is gone too and the
        // "F" dispatch logs nothing.
        EventControl.RemvoeListener(a);
        EventControl.Dispatch(null, "E", 6);
        EventControl.Dispatch(null, "F");
        EventControl.RemvoeListener(b);
        EventControl.Dispatch(null, "E", 7);
        Assert.Equal(new[] { "a5", "b5", "b6" }, log);
    }

    [Fact]
    public void UserData_DefaultsAndSurvivesRestart()
    {
        var data = CrowdDataMgr.UserData;
        Assert.Equal((1, 0, 1, 1), (data.Level, data.CurSkin, data.SoundOpen, data.ShockOpen));
        Assert.True(data.IsGetSkin(0));
        Assert.False(data.IsGetSkin(1));

        data.Level = 4;
        data.CurSkin = 3;
        data.SoundOpen = 0;
        data.UserName = "Ann";
        data.GetSkin(3);
        data.SetMaxScore(50);
        // A lower score than the stored best must leave it unchanged, as must the lower kill count
        // below; the expected pair is (50, 4).
        data.SetMaxScore(20);
        data.SetKillMaxCount(4);
        data.SetKillMaxCount(2);
        // The same data object is read again after Host.Reset, so the asserts check values that
        // outlive a restart.
        Host.Reset();
        Assert.Equal((4, 3, 0, "Ann"), (data.Level, data.CurSkin, data.SoundOpen, data.UserName));
        Assert.Equal((50, 4), (data.MaxScore, data.KillMaxCount));
        Assert.True(data.IsGetSkin(0) && data.IsGetSkin(3));
        Assert.False(data.IsGetSkin(1));
    }

    [Fact]
    public void UnlockRule_OwnsMetSkinsOnceWithTheNoticeOfItsType()
    {
        CrowdDataMgr.UserData.PlayGameCount = 1;
        CrowdDataMgr.UserData.WinCount = 2;
        var owner = new object();
        var main = new List<List<int>>();
        var other = new List<List<int>>();
        EventControl.AddListener<List<int>>(owner, MesgEvent.Skin_Main_Unlock, main.Add);
        EventControl.AddListener<List<int>>(owner, MesgEvent.Skin_Unlock, other.Add);
        // With one game played and two wins, the two calls must together give a single Skin_Unlock
        // notice listing skins 1 and 9 and no main notice.
        CrowdDataMgr.UnLockNewSkinAndNotice(1);
        CrowdDataMgr.UnLockNewSkinAndNotice(2);
        // Listeners go before the asserts, so a failed assert cannot leave them registered for
        // later tests.
        EventControl.RemvoeListener(owner);
        Assert.Empty(main);
        Assert.Equal(new[] { 1, 9 }, Assert.Single(other));
        Assert.Equal("0,1,9", CrowdDataMgr.UserData.OwnSkins);
    }

    [Fact]
    public void UiPanel_IndexesByPrefix_AndWiresButtons()
    {
        Host.Reset();
        var root = new GameObject("Panel");
        root.SetActive(false);
        var box = new GameObject("Tr_Box").transform;
        box.SetParent(root.transform);
        var btn = new GameObject("Btn_Go");
        btn.AddComponent<Button>();
        btn.transform.SetParent(box);
        var label = new GameObject("Lab_Title").AddComponent<Text>();
        label.transform.SetParent(box);
        new GameObject("Plain").AddComponent<Button>().transform.SetParent(root.transform);
        var panel = root.AddComponent<TestPanel>();
        // The tree is built under an inactive root, and the panel is added before the root is
        // switched on.
        root.SetActive(true);

        // Three entries: Tr_Box, Lab_Title and Btn_Go; "Plain" has a Button but no prefix, so it
        // is not indexed.
        Assert.Equal(3, panel.UIComponents.Count);
        Assert.Same(box, panel.UIComponents["Tr_Box"]);
        Assert.Same(label, panel.UIComponents["Lab_Title"]);
        Program.Click(panel, "Btn_Go");
        Assert.Same(btn, panel.Clicked);
    }
}
