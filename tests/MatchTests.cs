/*
 * Drives whole matches frame by frame through the GameTest harness and asserts on the resulting
 * world, the UI text and the saved user data. Each test seeds CrowdDataMgr.UserData before Launch,
 * because the menu reads it on start. Most tests then call StartMatch and advance time with
 * Host.Frame or Program.Run. Crowd sizes are set directly through InitFollowerCount, so collision
 * rules are checked against exact counts. Touch forces a contact between two objects in a single
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
    /// <summary>
    /// One simulation step. Single-frame advances in this file use it, while the long loops step
    /// 0.25 s at a time.
    /// </summary>
    private const float Dt = Program.FrameTime;

    /// <summary>
    /// Rebuilt from allLeaders on every read and kept in that order, so Ai[0] and Ai[1] are the
    /// first two non-player leaders at the moment of reading.
    /// </summary>
    private static List<Leader> Ai => GameManager.Instance.allLeaders.Where(l => !l.isPlayerControll).ToList();

    /// <summary>
    /// Takes the first Text under each direct child of t, giving null for children that have none,
    /// so floating tips and board rows can be compared as plain strings.
    /// </summary>
    private static List<string> Texts(Transform t) =>
        Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).GetComponentInChildren<Text>()?.text).ToList();

    /// <summary>
    /// Teleports mover onto target and runs one frame, so the contact between them is processed
    /// before the caller asserts. It does not move mover back.
    /// </summary>
    private static void Touch(Component mover, Component target)
    {
        mover.transform.position = target.transform.position;
        Host.Frame(Dt);
    }

    [Fact]
    public void Launch_MenuShowsSavedProgress()
    {
        CrowdDataMgr.UserData.UserName = "Ana";
        CrowdDataMgr.UserData.Level = 3;
        CrowdDataMgr.UserData.CurExp = 5;
        CrowdDataMgr.UserData.MaxScore = 42;
        Launch();
        // Camera config row for the menu's camera spot, parsed to floats. The player is expected
        // at x = spot[1], z = spot[4], and the camera at spot[1..3].
        var spot = ConfigMgr.cameraPosConfig[Menu.cameraPosId.ToString()].Select(float.Parse).ToArray();
        Assert.True(new Vector3(spot[1], 0, spot[4]) == Player.transform.position);
        Assert.True(new Vector3(spot[1], spot[2], spot[3]) == Camera.main.transform.position);
        Assert.Equal(2, Player.followers.Count);
        Assert.Equal("Ana", Menu.Input_Name.text);
        // At level 3 the bar reads 5 of 40, and 5 / 40 gives the 0.125 fill checked next.
        Assert.Equal("5/40", Menu.Lab_exp.text);
        Assert.Equal(0.125f, Menu.Img_Exp.fillAmount);
        Assert.Equal(" x42", Menu.Lab_MaxScore.text);
        Assert.Equal("Bronze", Menu.TrBedge.GetTextByName("Duanwei").text);
        var stars = Menu.TrBedge.GetChildByName("Xing");
        // Level 3 lights exactly three of the five star children.
        Assert.Equal(3, Enumerable.Range(0, 5).Count(i => stars.GetChild(i).gameObject.activeSelf));
        // The first launch counts as one login and stores today's day of the month.
        Assert.Equal(1, CrowdDataMgr.UserData.LoignCount);
        Assert.Equal(DateTime.Now.Day, CrowdDataMgr.UserData.LoignTime);

        // A new day counts under a locale that writes dates with dots.
        var culture = CultureInfo.CurrentCulture;
        // Cloned because InvariantCulture is read-only; the clone differs only in its date
        // separator.
        var dotted = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        dotted.DateTimeFormat.DateSeparator = ".";
        // Resetting the stored day to 0 makes today differ from the last login, so LoginCount
        // takes its new-day path.
        CrowdDataMgr.UserData.LoignTime = 0;
        CultureInfo.CurrentCulture = dotted;
        try
        {
            UiMenuMediator.LoginCount();
        }
        finally
        {
            // Restored in finally so that an exception from LoginCount cannot leave the altered
            // culture in place for later tests.
            CultureInfo.CurrentCulture = culture;
        }

        // The count goes from 1 to 2, and the stored day becomes today again.
        Assert.Equal(2, CrowdDataMgr.UserData.LoignCount);
        Assert.Equal(DateTime.Now.Day, CrowdDataMgr.UserData.LoignTime);
    }

    [Fact]
    public void Start_PlayCountsDownWithNineDistantLeaders()
    {
        Launch();
        Program.Click(Menu, "Btn_Start");
        // The move from the menu to play takes several frames, so frames are stepped until the
        // play panel exists.
        while (Program.Panel<UiPlayPanel>() == null)
        {
            Host.Frame(Dt);
        }

        Assert.Null(Menu);
        var all = GameManager.Instance.allLeaders;
        // Every AI leader spawns more than 50 units from the player, and all ten leaders get
        // distinct names and colours.
        Assert.All(Ai, l => Assert.True(Vector3.Distance(l.transform.position, Player.transform.position) > 50));
        Assert.Equal(10, all.Select(l => l.userName).Distinct().Count());
        Assert.Equal(10, all.Select(l => l.color).Distinct().Count());
        // After 1.1 s the clock reads 01:59, and the player stays paused until a drag.
        Program.Run(1.1f);
        var play = Program.Panel<UiPlayPanel>();
        Assert.Equal("<size=50>01:59</size>", play.Lab_DownTime.text);
        Assert.True(Player.GetComponent<PlayerController>().pause);
        // A press followed by a press 100 pixels lower, one frame apart, counts as a drag that
        // unpauses the player and hides the start prompt.
        Host.SetPointer(true, new Vector2(540, 960));
        Host.Frame(Dt);
        Host.SetPointer(true, new Vector2(540, 1060));
        Host.Frame(Dt);
        Assert.False(Player.GetComponent<PlayerController>().pause);
        Assert.False(play.Tr_GameStart.gameObject.activeSelf);
    }

    [Fact]
    public void Steering_DragMovesCrowdAndCameraPullsBack()
    {
        CrowdDataMgr.UserData.Level = 3;
        Launch();
        StartMatch();
        var body = Player.transform;
        var start = body.position;
        // With no input the crowd walks forward 7 to 10 units along z in 2 s, x stays equal to two
        // decimals, and every follower stays within 3 units of the leader.
        Program.Run(2);
        Assert.InRange(body.position.z - start.z, 7, 10);
        Assert.Equal(start.x, body.position.x, 2);
        Assert.All(Player.followers, f => Assert.InRange(Vector3.Distance(f.transform.position, body.position), 0, 3));
        // Holding the pointer at x 740 steers the crowd 3 to 5 units toward +x over one second.
        Host.SetPointer(true, new Vector2(740, 960));
        Program.Run(1);
        Assert.InRange(body.position.x - start.x, 3, 5);
        Host.SetPointer(false, Vector2.zero);
        // A crowd of 100 pulls the camera back to 1.5 times its FollowTarget offset within 0.2 s.
        Player.InitFollowerCount(100);
        Program.Run(0.2f);
        var offset = Camera.main.GetComponent<FollowTarget>().offset;
        Assert.True(body.position + offset * 1.5f == Camera.main.transform.position);
    }

    [Fact]
    public void Crowds_TouchJoinsAndBoardsFollowSize()
    {
        Launch();
        var play = StartMatch();
        Program.Run(6);
        // After 6 s at least one flock has two or more members with a live first member. Unity's
        // bool conversion treats destroyed objects as false.
        Assert.Contains(FollowerGenerator.flocks, f => f.Count > 1 && f[0]);
        // A flock whose members were destroyed is dropped, and the older flocks are still steered.
        var older = FollowerGenerator.flocks.First(f => f.Count > 1 && f.All(m => m));
        // gone holds the last two npcList followers that are not in older, which is a flock whose
        // members are all alive.
        var gone = FollowerGenerator.npcList.Select(t => t.GetComponent<Follower>()).Where(m => !older.Contains(m)).TakeLast(2).ToList();
        // The members are destroyed one frame before the list is registered as a flock.
        // FollowerGenerator then meets a flock of dead members and must drop it while still
        // steering the other flocks.
        gone.ForEach(m => UnityEngine.Object.Destroy(m.gameObject));
        Host.Frame(Dt);
        FollowerGenerator.flocks.Add(gone);
        // older's second member is sent far away, so the next two frames must show steering
        // pulling it back to within 1 unit of the first member.
        older[1].agent.destination = new Vector3(100, 0, 100);
        Host.Frame(Dt);
        Host.Frame(Dt);
        Assert.DoesNotContain(gone, FollowerGenerator.flocks);
        Assert.InRange(Vector3.Distance(older[1].agent.destination, older[0].transform.position), 0, 1);
        // A follower still tagged Follower is expected to wander on its own, moving within 0.5 s.
        var free = FollowerGenerator.npcList.First(t => t.CompareTag("Follower")).GetComponent<Follower>();
        var from = free.transform.position;
        Program.Run(0.5f);
        Assert.False(from == free.transform.position);
        // Touching the player sets its leader, adds it to the player's followers, logs vibrate and
        // floats a "+1" tip on the play panel.
        var log = Captured(() => Touch(free, Player));
        Assert.Same(Player, free.targetLeader);
        Assert.Contains(free, Player.followers);
        Assert.Contains("vibrate", log);
        Assert.Contains("+1", Texts(play.transform));
        // Each leader's head label shows its follower count plus one. The labels are compared
        // sorted, so their order on the canvas does not matter.
        var counts = GameManager.Instance.allLeaders.Select(l => (l.followers.Count + 1).ToString()).OrderBy(s => s);
        Assert.Equal(counts, Texts(UITipsManager.Instance.canvas.transform).OrderBy(s => s));
        // With ShockOpen at 0, a later join logs no vibrate.
        CrowdDataMgr.UserData.ShockOpen = 0;
        Program.Run(0.2f);
        var other = FollowerGenerator.npcList.First(t => t.CompareTag("Follower"));
        Assert.DoesNotContain("vibrate", Captured(() => Touch(other, Player)));

        // Ai[3] at 20 followers shows as "1-21  name" in the first board row and holds the only
        // active Crown. The player at 30 then takes both the row and the crown.
        var top = Ai[3];
        top.InitFollowerCount(20);
        Host.Frame(Dt);
        var row0 = play.Tr_Players.GetChild(0).GetTextByName("LabScore");
        Assert.Equal("1-21  " + top.userName, row0.text);
        Assert.All(GameManager.Instance.allLeaders, l => Assert.Equal(l == top, l.transform.Find("Crown").gameObject.activeSelf));
        Player.InitFollowerCount(30);
        Host.Frame(Dt);
        Assert.Equal("1-31  Player", row0.text);
        Assert.True(Player.transform.Find("Crown").gameObject.activeSelf);
    }

    [Fact]
    public void Elimination_KillScoresTenAndBeingCaughtLoses()
    {
        Launch();
        var play = StartMatch();
        var victim = Ai[0];
        var killer = Ai[1];
        // An AI leader with no followers that touches a player with two is killed. It deactivates
        // and is listed in killLeaders, and the kill banner shows its name and a count of 1 with a
        // "+10" tip.
        Player.InitFollowerCount(2);
        victim.InitFollowerCount(0);
        Host.Frame(Dt);
        Touch(victim, Player);
        Assert.True(victim.isDead);
        Assert.False(victim.gameObject.activeSelf);
        Assert.Contains(victim, Player.killLeaders);
        Assert.Equal(victim.userName, play.Lab_KillPlayerName.text);
        Assert.Contains(" 1 ", play.Lab_KillCount.text);
        Assert.Contains("+10", Texts(play.transform));

        // Reversed roles: the lone player is caught by one of killer's three followers rather than
        // by killer itself.
        Player.InitFollowerCount(0);
        killer.InitFollowerCount(3);
        Host.Frame(Dt);
        Touch(killer.followers[0], Player);
        Assert.True(Player.isDead);
        // 1.2 s later the settlement panel opens as type 2, showing the dead view and killer's
        // name. The loss grants 1 experience, and the double-reward button raises it to 2.
        Program.Run(1.2f);
        var end = Program.Panel<UiSettlementPanel>();
        Assert.Equal(2, end._type);
        Assert.True(end.Obj_Dead.activeSelf);
        Assert.Equal(killer.userName, end.Lab_Name.text);
        Assert.Equal(1, CrowdDataMgr.UserData.CurExp);
        Program.Click(end, "Btn_DounbleAward");
        Assert.Equal(2, CrowdDataMgr.UserData.CurExp);
        // Continuing after a loss logs no "chaping" ad.
        Assert.DoesNotContain("chaping", Captured(() => Program.Click(end, "Btn_Continue")));
    }

    [Fact]
    public void Follower_DefectsOnlyToStrictlyLargerCrowd()
    {
        Launch();
        StartMatch();
        var rival = Ai[0];
        // At equal sizes of 2 and 2, the touched follower stays with the player and the rival
        // keeps 2.
        Player.InitFollowerCount(2);
        rival.InitFollowerCount(2);
        Host.Frame(Dt);
        var f = Player.followers[0];
        Touch(f, rival);
        Assert.Same(Player, f.targetLeader);
        Assert.Equal(2, rival.followers.Count);
        // f is put back on the player before the rival grows to 3, so the next contact starts from
        // its own crowd.
        Touch(f, Player);
        rival.InitFollowerCount(3);
        // 3 beats 2, so f switches lists.
        Touch(f, rival);
        Assert.Same(rival, f.targetLeader);
        Assert.DoesNotContain(f, Player.followers);
        Assert.Contains(f, rival.followers);
    }

    [Fact]
    public void RangeCheck_WithoutTargetKeepsTheAgentsGoal()
    {
        Launch();
        // A lone follower outside any match, with RangeCheck added by hand, so OnUpdate can be
        // driven directly.
        var follower = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Follower")).GetComponent<Follower>();
        var check = follower.gameObject.AddComponent<RangeCheck>();
        follower.target = null;
        follower.agent.destination = Vector3.one;
        check.OnUpdate(Dt);
        // With a null target, OnUpdate leaves the destination set above untouched.
        Assert.True(Vector3.one == follower.agent.destination);
    }

    [Fact]
    public void Leader_OutOnlyWithoutFollowersAndToLargerCrowd()
    {
        Launch();
        StartMatch();
        var rival = Ai[0];
        // far is kept so the rival can be moved off the player before the second contact.
        var far = rival.transform.position;
        Player.InitFollowerCount(3);
        rival.InitFollowerCount(1);
        Host.Frame(Dt);
        // A rival that still has 1 follower survives contact with a player of 3.
        Touch(rival, Player);
        Assert.False(rival.isDead);
        rival.transform.position = far;
        Player.InitFollowerCount(0);
        rival.InitFollowerCount(0);
        Host.Frame(Dt);
        // With neither leader having followers, neither crowd is larger, so both survive.
        Touch(rival, Player);
        Assert.False(rival.isDead || Player.isDead);
    }

    [Fact]
    public void Unlocks_MenuOwnsMetSkinsAndShowsNotice()
    {
        // With PlayGameCount at 10, boot adds skins 1 and 10 to OwnSkins and names them in a
        // notice that hides itself within a further 1.5 s.
        CrowdDataMgr.UserData.PlayGameCount = 10;
        Program.Boot();
        Program.Run(1);
        var tips = Menu.GetChildPanel<UiTipsPanel>();
        Assert.True(tips.Obj_Content.activeSelf);
        Assert.Equal("Ocean, Sky", tips.Lab_Tips.text);
        Assert.Equal("0,1,10", CrowdDataMgr.UserData.OwnSkins);
        Program.Run(1.5f);
        Assert.False(tips.Obj_Content.activeSelf);
    }

    [Fact]
    public void AiLeaders_RoamAndGatherFollowers()
    {
        Launch();
        StartMatch();
        var goals = new HashSet<Vector3>();
        var before = Ai.Sum(l => l.followers.Count);
        // Twenty seconds in 0.25 s steps, collecting every AI destination seen. More distinct
        // goals than AI leaders means at least one leader picked a new goal.
        for (var i = 0; i < 80; i++)
        {
            Host.Frame(0.25f);
            goals.UnionWith(Ai.Select(l => l.GetComponent<NavMeshAgent>().destination));
        }

        Assert.True(goals.Count > Ai.Count);
        // AI leaders stay within 60 units of the origin on x and z, and together they gain
        // followers.
        Assert.All(Ai, l => Assert.True(Mathf.Abs(l.transform.position.x) <= 60 && Mathf.Abs(l.transform.position.z) <= 60));
        Assert.True(Ai.Sum(l => l.followers.Count) > before);
    }

    [Fact]
    public void Match_WonByTimeSettlesRanksAndContinues()
    {
        CrowdDataMgr.UserData.CurExp = 15;
        Launch();
        var play = StartMatch();
        // A crowd no roaming leader outgrows, so the player lasts until the time is up.
        Player.InitFollowerCount(30);
        // tips records each distinct non-empty countdown text in the order it first appears.
        var tips = new List<string>();
        Leader dead = null;
        while (Program.Panel<UiSettlementPanel>() == null)
        {
            Host.Frame(0.25f);
            tips.AddRange(new[] { play.Lab_DownTimeTips.text, play.Lab_FiveTimeTips.text }
                .Where(t => !string.IsNullOrEmpty(t) && !tips.Contains(t)));
            // At one second left, Ai[0] is emptied and touched onto a player of 150, so it dies
            // late, while Ai[1] at 200 becomes the largest crowd.
            if (dead == null && play.Lab_DownTime.text.Contains("00:01"))
            {
                dead = Ai[0];
                dead.InitFollowerCount(0);
                Ai[1].InitFollowerCount(200);
                Player.InitFollowerCount(150);
                Touch(dead, Player);
            }
        }

        var s = MultiLanguageMgr.GetText(10012);
        // Expected order: the 60, 30 and 10 warnings built from text 10012, the last five seconds,
        // then text 10015.
        Assert.Equal(new[] { "60" + s, "30" + s, "10" + s, "00:05", "00:04", "00:03", "00:02", "00:01",
            MultiLanguageMgr.GetText(10015) }, tips);
        Assert.Equal("<size=50>00:00</size>", play.Lab_DownTime.text);
        var end = Program.Panel<UiSettlementPanel>();
        // Type 1 marks a match won by time, compared with type 2 for being caught.
        Assert.Equal(1, end._type);
        var grid = end.transform.GetChildByName("Tr_ItemGrid");
        // Rows 0 to 9 follow follower count in descending order. The score is the count plus one,
        // or 0 for an empty crowd. Ranks one to three earn 20, 10 and 5 experience, a dead empty
        // leader earns 1 and any other leader earns 2.
        var ranked = GameManager.Instance.allLeaders.OrderByDescending(l => l.followers.Count).ToList();
        for (var i = 0; i < 10; i++)
        {
            var l = ranked[i];
            var row = grid.Find(i.ToString());
            Assert.Equal(l.userName, row.GetTextByName("LabName").text);
            Assert.Equal(l.followers.Count > 0 ? l.followers.Count + 1 : 0, int.Parse(row.GetTextByName("LabScore").text));
            var exp = i < 3 ? new[] { 20, 10, 5 }[i] : l.isDead && l.followers.Count == 0 ? 1 : 2;
            Assert.Equal(exp, int.Parse(row.GetTextByName("LabExp").text));
        }

        // Ai[1] at 200 ranks first and the player at 150 second, while the late victim falls below
        // the top three.
        Assert.Equal(1, ranked.IndexOf(Player));
        Assert.True(ranked.IndexOf(dead) > 2);
        var data = CrowdDataMgr.UserData;
        Assert.Equal(Player.followers.Count + 1, data.MaxScore);
        Assert.Equal(Player.followers.Count + 1, data.CollectRobots);
        Assert.Equal(Player.killLeaders.Count, data.KillMaxCount);
        // The starting 15 experience plus 10 for second place gives 25, with LastRank 2 and no
        // win.
        Assert.Equal(new[] { 25, 1, 1, 2, 0 }, new[] { data.CurExp, data.PlayGameCount, data.NoKilledCount, data.LastRank, data.WinCount });

        var world = GameManager.Instance;
        // Continue logs the jixu_chaping ad and shows the loading panel. After 1.5 s the match
        // world is destroyed and the menu is back.
        var log = Captured(() => Program.Click(end, "Btn_Continue"));
        Assert.Contains("jixu_chaping", log);
        Assert.NotNull(PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>());
        Program.Run(1.5f);
        Assert.True(world == null);
        Assert.Null(Program.Panel<UiSettlementPanel>());
        Assert.False(PanelRoot.PopPanel.GetChildPanel<UiLoadingPanel>().gameObject.activeSelf);
        // 25 experience crosses the level-1 threshold of 20, leaving level 2 with 5 of 30.
        Assert.Equal(new[] { 2, 5 }, new[] { data.Level, data.CurExp });
        // The menu crowd is Level - 1 followers, which is one here.
        Assert.Single(Player.followers);
        // The level-up panel shows Lv.2 and is gone after one more second.
        var levelUp = Menu.GetChildPanel<UiLevelUpPanel>();
        Assert.Equal("Lv.2", levelUp.Lab_Level.text);
        Assert.Equal("5/30", Menu.Lab_exp.text);
        Program.Run(1);
        Assert.True(levelUp == null);
    }
}
