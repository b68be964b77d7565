/*
 * Runs one scripted play session with no editor. Boot registers a builder for each scene with Host
 * and loads "boot", whose Launcher then loads "main". Main advances time with Run or Host.Frame,
 * finds visible screens with Panel, presses buttons with Click and steers the player's leader with
 * Steer. It prints the menu, the match as it goes, the settlement screen and the menu that
 * follows. PlayerPrefs are wiped first, so every session starts from the default saved data.
 */
using System;
using System.Linq;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays Unity's part: builds the scenes as the editor holds them, steps frames and moves the
/// pointer. Main runs one scripted session and prints what each screen shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame of a 30 fps clock; Run and the main loop step whole frames of this length.
    /// </summary>
    public const float FrameTime = 1 / 30f;

    public static void Boot()
    {
        Host.Reset();
        Host.SetGround(-60, -60, 60, 60, 4);
        Host.RegisterScene("boot", () => new GameObject("Launcher").AddComponent<Launcher>());
        Host.RegisterScene("main", BuildMain);
        // "empty" builds nothing, and Launcher loads "main" again as soon as it sees "empty"
        // loaded.
        Host.RegisterScene("empty", () => { });
        SceneManager.LoadScene("boot");
    }

    private static void BuildMain()
    {
        var player = Object.Instantiate(Resources.Load<GameObject>("Prefabs/Player"));
        player.name = "Player";

        var manager = new GameObject("GameManager");
        // Each object is built inactive and turned on only after its fields are set. Unity delays
        // Awake on an inactive object until it is activated, so Awake and OnEnable already see the
        // prefabs.
        manager.SetActive(false);
        var gameManager = manager.AddComponent<GameManager>();
        gameManager.playerPrefab = Resources.Load<GameObject>("Prefabs/Player");
        gameManager.leaderPrefab = Resources.Load<GameObject>("Prefabs/Leader");
        // Leader.SpawnChildFormObjectPool indexes this array by skin id, so entry i holds the body
        // for the i-th SkinConfig key.
        gameManager.childPrefabs = ConfigMgr.SkinConfig.Keys
            .Select(id => Resources.Load<GameObject>("Prefabs/Skins/" + id)).ToArray();
        manager.SetActive(true);

        var camera = new GameObject("Main Camera");
        camera.SetActive(false);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 18, -20);
        camera.transform.eulerAngles = new Vector3(40, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<FollowTarget>().enabled = false;
        camera.AddComponent<UITipsManager>().canvas =
            Object.Instantiate(Resources.Load<GameObject>("Prefabs/ArrowCanvas")).GetComponent<Canvas>();
        camera.SetActive(true);

        // One follower generator sits at each corner of the ground and one at its centre.
        foreach (var spot in new[] { new Vector3(-30, 0, -30), new Vector3(30, 0, -30), new Vector3(0, 0, 0),
                     new Vector3(-30, 0, 30), new Vector3(30, 0, 30) })
        {
            var generator = new GameObject("FollowerGenerator");
            generator.SetActive(false);
            generator.transform.position = spot;
            var followerGenerator = generator.AddComponent<FollowerGenerator>();
            followerGenerator.followerPrefab = Resources.Load<GameObject>("Prefabs/Follower");
            followerGenerator.followerAnimMeshPrefab = Resources.Load<GameObject>("Prefabs/FollowerBody");
            generator.SetActive(true);
        }
    }

    public static void Run(float seconds)
    {
        // Steps fixed frames until the time is used up; Run(2) takes about 60 frames.
        for (var t = 0f; t < seconds; t += FrameTime)
        {
            Host.Frame(FrameTime);
        }
    }

    public static T Panel<T>() where T : UiPanel
    {
        var panel = PanelRoot.WinPanel.GetChildPanel<T>();
        // Returns null both when the panel was never made and when it exists but is hidden, so
        // callers can poll for a screen to appear.
        return panel != null && panel.gameObject.activeInHierarchy ? panel : null;
    }

    /// <summary>
    /// Invokes onClick directly, with no pointer input; button must be a key of the panel's
    /// UIComponents that holds a Button.
    /// </summary>
    public static void Click(UiPanel panel, string button)
    {
        ((Button) panel.UIComponents[button]).onClick.Invoke();
    }

    /// <summary>
    /// Holds the pointer and drags it from the screen centre toward the nearest free follower.
    /// </summary>
    public static void Steer()
    {
        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        var leader = GameManager.Instance.playerLeader.transform;
        // Leader.InitFollowerCount retags crowd members "Leader", so the "Follower" tag picks free
        // ones; the truth test skips destroyed entries.
        var nearest = FollowerGenerator.npcList.Where(t => t && t.CompareTag("Follower"))
            .OrderBy(t => Vector3.Distance(t.position, leader.position)).FirstOrDefault();
        // With no free follower left, the leader heads back toward the world origin.
        var dir = nearest ? nearest.position - leader.position : -leader.position;
        // The direction is flattened and scaled to 200 pixels, with world x becoming screen x and
        // world z screen y, as PlayerController reads it back. Example: leader (10,0,0) and
        // follower (10,0,5) give (0,0,200), so the pointer sits 200 pixels above the centre.
        dir = new Vector3(dir.x, 0, dir.z).normalized * 200;
        Host.SetPointer(true, centre + new Vector2(dir.x, dir.z));
    }

    private static void PrintMenu(UiMenuPanel menu)
    {
        Console.WriteLine("Menu: name " + menu.Input_Name.text + ", level " + menu.Level + ", exp " + menu.Lab_exp.text
                          + ", best" + menu.Lab_MaxScore.text + ", followers "
                          + GameManager.Instance.playerLeader.followers.Count);
    }

    public static void Main()
    {
        PlayerPrefs.DeleteAll();
        Boot();
        Run(2);
        var menu = Panel<UiMenuPanel>();
        PrintMenu(menu);

        Click(menu, "Btn_Start");
        Run(1.5f);
        var play = Panel<UiPlayPanel>();
        Console.WriteLine("Play: " + play.Lab_DownTime.text + ", leaders " + GameManager.Instance.allLeaders.Count + ": "
                          + string.Join(", ", GameManager.Instance.allLeaders.Select(l => l.userName)));

        var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        // Pressing at the centre and stepping one frame lets PlayerController record its drag
        // start there. Every later Steer offset is then measured from the centre.
        Host.SetPointer(true, centre);
        Host.Frame(FrameTime);
        var frames = 0;
        // Stops at the settlement screen or after 4200 frames, about 140 seconds.
        while (Panel<UiSettlementPanel>() == null && frames < 140 * 30)
        {
            Steer();
            Host.Frame(FrameTime);
            // Every 450 frames, about 15 seconds, prints the countdown and the first three
            // scoreboard rows.
            if (++frames % (15 * 30) == 0)
            {
                // Rich-text size tags are stripped so the countdown prints as plain text.
                Console.WriteLine("Play " + play.Lab_DownTime.text.Replace("<size=50>", "").Replace("</size>", "") + ": "
                                  + string.Join(" | ", Enumerable.Range(0, 3)
                                      .Select(i => play.Tr_Players.GetChild(i).GetTextByName("LabScore").text)));
            }
        }

        Host.SetPointer(false, centre);
        var settlement = Panel<UiSettlementPanel>();
        // Type 1 prints the title; any other type prints Lab_Name after "out, by".
        Console.WriteLine("Settlement: " + (settlement._type == 1 ? settlement.Lab_Title.text : "out, by " + settlement.Lab_Name.text));
        var grid = settlement.transform.GetChildByName("Tr_ItemGrid");
        // Grid rows are named by index from "0", one per leader, and are read only for type 1.
        for (var i = 0; settlement._type == 1 && i < GameManager.Instance.allLeaders.Count; i++)
        {
            var row = grid.Find(i.ToString());
            Console.WriteLine("  " + (i + 1) + ". " + row.GetTextByName("LabName").text + " crowd "
                              + row.GetTextByName("LabScore").text + " exp " + row.GetTextByName("LabExp").text);
        }

        Click(settlement, "Btn_Continue");
        Run(1);
        menu = Panel<UiMenuPanel>();
        PrintMenu(menu);
        var levelUp = menu.GetChildPanel<UiLevelUpPanel>();
        Console.WriteLine("Level up: " + (levelUp ? levelUp.Lab_Level.text : "none"));
        var tips = menu.GetChildPanel<UiTipsPanel>();
        // An unlock counts as shown only while the tips panel's content object is active.
        Console.WriteLine("Unlocked: " + (tips.Obj_Content.activeSelf ? tips.Lab_Tips.text : "none"));
    }
}
