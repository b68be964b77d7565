using System;
using System.IO;
using MimeZa;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from fresh saved data and a seeded random source; Launch starts the game as the
/// example does and waits for the menu.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        CommonData.GameStart = false;
        CommonData.ClickSkinCount = 0;
        LocalSDK.SoulAdsJson = "";
        Random.InitState(7);
    }

    protected static void Launch()
    {
        Program.Boot();
        Program.Run(2);
    }

    protected static UiMenuPanel Menu => Program.Panel<UiMenuPanel>();

    protected static Leader Player => GameManager.Instance.playerLeader;

    /// <summary>
    /// What act prints.
    /// </summary>
    protected static string Captured(Action act)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(old);
        }

        return log.ToString();
    }

    /// <summary>
    /// Clicks Btn_Start and drags, so the player's leader obeys the pointer.
    /// </summary>
    protected static UiPlayPanel StartMatch()
    {
        Program.Click(Menu, "Btn_Start");
        Program.Run(1.5f);
        Host.SetPointer(true, new Vector2(540, 960));
        Host.Frame(Program.FrameTime);
        Host.SetPointer(true, new Vector2(540, 1060));
        Host.Frame(Program.FrameTime);
        return Program.Panel<UiPlayPanel>();
    }
}
