/*
 * Builds the main menu screen. Awake fetches named widgets from UIComponents, records each
 * anchor's resting y for the mediator's tweens, picks a random camera slot, starts music, counts
 * the login and opens a tips child panel. Show moves the camera and spawns the player from that
 * slot's config row, sizes the follower crowd, plays the slide-in, applies a pending level-up and
 * refreshes the experience bar. BtnClick routes buttons by name. Starting a game slides the menu
 * out, then hides it, opens the play panel and dispatches Game_Start. followers carries the
 * ad-granted bonus from the reward until the next game start.
 */
using System;
using SoulEngine;
using System.Linq;
using DG.Tweening;
using SoulEngine.UI;
using MimeZa;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UiMenuPanel : UiPanel
{
    public UiMenuMediator Mediator;

    public InputField Input_Name;

    public Transform TrBedge;
    public Image Img_Exp;
    public Text Lab_exp;
    public Text Lab_MaxScore;

    public Button Btn_upgrade;
    public GameObject Obj_upgrade;
    public SoulAdsUI Obj_SoulAdsUI;

    /// <summary>
    /// 左上角可操作区域--随顶部黑边变化
    /// </summary>
    public GameObject Obj_Anchor_LeftUp;

    /// <summary>
    /// 右上角可操作区域--随顶部黑边变化
    /// </summary>
    public GameObject Obj_Anchor_RightUp;

    /// <summary>
    /// 底部可操作区域
    /// </summary>
    public GameObject Obj_Anchor_Bottom;

    public GameObject Obj_Anchor_BottomRight;
    public GameObject Obj_HideAttr;
    public GameObject Obj_CnTitle;
    public GameObject Obj_EnTitle;

    /// <summary>
    /// 左上角初始位置y
    /// </summary>
    public float upLeftPos;

    /// <summary>
    /// 右上角角初始位置y
    /// </summary>
    public float upRightPos;

    /// <summary>
    /// 底部初始位置y
    /// </summary>
    public float bottomPos;

    public float bottmRightPos;

    /// <summary>
    /// 等级
    /// </summary>
    public int Level;

    /// <summary>
    /// 已经获得的经验
    /// </summary>
    public int CurExp;

    /// <summary>
    /// 升级需要的经验
    /// </summary>
    public int UpLevelNeedExp;

    /// <summary>
    /// 段位名称
    /// </summary>
    public string Bedge;

    public int cameraPosId;

    /// <summary>
    /// The ad bonus added to the crowd size in Show: set to 10 by the mediator's reward and reset
    /// to 0 in GameStart.
    /// </summary>
    public int followers;

    protected override void Awake()
    {
        base.Awake();

        // The mediator is created here, so it exists before any button handler or Show calls it.
        Mediator = gameObject.AddComponent<UiMenuMediator>();

        Input_Name = (InputField) UIComponents["Input_Name"];
        Input_Name.text = CrowdDataMgr.UserData.UserName;
        TrBedge = (Transform) UIComponents["Tr_Bedge"];
        Img_Exp = (Image) UIComponents["Img_Exp"];
        Obj_Anchor_LeftUp = (GameObject) UIComponents["Obj_Anchor_LeftUp"];
        Obj_Anchor_RightUp = (GameObject) UIComponents["Obj_Anchor_RightUp"];
        Obj_Anchor_Bottom = (GameObject) UIComponents["Obj_Anchor_Bottom"];
        Obj_Anchor_BottomRight = (GameObject) UIComponents["Obj_Anchor_BottomRight"];
        Obj_HideAttr = (GameObject) UIComponents["Obj_HideAttr"];
        Obj_CnTitle = (GameObject) UIComponents["Obj_CnTitle"];
        Obj_EnTitle = (GameObject) UIComponents["Obj_EnTitle"];
        Obj_SoulAdsUI = ((GameObject) UIComponents["Obj_SoulAdsUI"]).GetComponent<SoulAdsUI>();
        Lab_MaxScore = (Text) UIComponents["Lab_MaxScore"];
        Lab_exp = (Text) UIComponents["Lab_exp"];
        Btn_upgrade = (Button) UIComponents["Btn_upgrade"];
        // Visibility is toggled on the button's parent, so the whole upgrade container hides with
        // it.
        Obj_upgrade = Btn_upgrade.transform.parent.gameObject;
        // The top anchors are adjusted for the screen's top inset before their positions are read.
        // The saved values are the targets TweenPlay(true) returns to, so this order matters.
        ScreenAdapter.Instance.ChangeTopAchor(Obj_Anchor_LeftUp.transform, 0);
        ScreenAdapter.Instance.ChangeTopAchor(Obj_Anchor_RightUp.transform, 0);
        upLeftPos = Obj_Anchor_LeftUp.transform.localPosition.y;
        upRightPos = Obj_Anchor_RightUp.transform.localPosition.y;
        bottomPos = Obj_Anchor_Bottom.transform.localPosition.y;
        bottmRightPos = Obj_Anchor_BottomRight.transform.localPosition.y;

        // The camera is placed immediately. cameraPosId is chosen once here and reused by every
        // Show.
        RandomCameraPos();
        if (CrowdDataMgr.UserData.SoundOpen == 1)
        {
            SSoundManager.PlayLoopSound("Sounds/bgm1");
            // The volume is set only when sound is enabled.
            SSoundManager.Instance.LoopAudioSourc.volume = 0.5f;
        }

        UiMenuMediator.LoginCount();
        //Tips
        NewChildPanel<UiTipsPanel>("UiTipsPanel").Show();

        // Only Chinese or English enable a title; any other language shows neither.
        Obj_CnTitle.SetActive(MultiLanguageMgr.LType == LanguageType.Chinese);
        Obj_EnTitle.SetActive(MultiLanguageMgr.LType == LanguageType.English);
    }

    protected override void Update()
    {
        base.Update();
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        // Dispatch is by GameObject name, so the prefab's button names must match these strings.
        if (btn.name == "Btn_Start")
        {
            GameStart();
        }
        else if (btn.name == "Btn_upgrade")
        {
            SDKManager.Instance.Event("ml_team_click");
            Mediator.UpgradeAds();
        }
        else if (btn.name == "Btn_Setting")
        {
            NewChildPanel<UISettingPanel>("UI/UiSetting/UiSettingPanel").Show();
        }
        else if (btn.name == "Btn_Skin")
        {
            SDKManager.Instance.Event("ml_skin_click");
            // The menu slides out with no callback, so it stays shown behind the skin panel.
            Mediator.TweenPlay(false);
            Mediator.CheckAdsSkin();
            NewChildPanel<UiSkinPanel>("UI/UISkin/UiSkinPanel").Show();
        }
    }

    private void GameStart()
    {
        // The first-start event fires only while PlayGameCount is 0 or less.
        if (CrowdDataMgr.UserData.PlayGameCount <= 0)
        {
            SDKManager.Instance.Event("ml_firststarted_click");
        }

        SDKManager.Instance.Event("ml_start_click");

        // The typed name is saved before the menu hides.
        CrowdDataMgr.UserData.UserName = Input_Name.text;
        // Everything below waits for the 0.2 s slide-out to finish.
        Mediator.TweenPlay(false, () =>
        {
            Hide();
            followers = 0;
            Log.Debug("followers == " + followers);
            PanelRoot.WinPanel.NewChildPanel<UiPlayPanel>("UI/UiPlay/UiPlayPanel").Show();
            EventControl.Dispatch(this, MesgEvent.Game_Start);
        });
    }

    public override void Show()
    {
        base.Show();
        // The row is keyed by the id's string. Columns 1–3 give the camera x, y and z. Columns 1
        // and 4 give the player's x and z, with y fixed at 0.
        string[] pos = ConfigMgr.cameraPosConfig[cameraPosId.ToString()];

        Camera.main.transform.DOMove(
            new Vector3(Convert.ToSingle(pos[1]), Convert.ToSingle(pos[2]),
                Convert.ToSingle(pos[3])), 0.6f).SetEase(Ease.OutExpo);

        GameManager.Instance.SpawnPlayer(new Vector3(Convert.ToSingle(pos[1]), 0, Convert.ToSingle(pos[4])),
            CrowdDataMgr.UserData.CurSkin);

        Log.Debug(" Show followers ==== " + followers);
        // For example, at Level 3 with no bonus this gives 2 followers, and 12 after the upgrade
        // reward.
        GameManager.Instance.playerLeader.InitFollowerCount(CrowdDataMgr.UserData.Level - 1 + followers);

        Mediator.TweenPlay(true);

        // Must run before UpdatePlayerInfo, because it refreshes the Level, CurExp and
        // UpLevelNeedExp fields that call reads.
        UserUpLevel();
        UpdatePlayerInfo(Level, CurExp, UpLevelNeedExp);

        Mediator.AdsBannerCtrl();

        CrowdDataMgr.UnLockNewSkinAndNotice(2);

        // The ad widget is hidden before being handed to ShowSoulAds; Hide closes it again.
        Obj_SoulAdsUI.gameObject.SetActive(false);
        SoulAdsManager.Instance.ShowSoulAds(Obj_SoulAdsUI);
    }

    /// <summary>
    /// 随机摄像机位置
    /// </summary>
    public void RandomCameraPos()
    {
        // The integer overload excludes the upper bound, giving 0..Count-1. The config keys are
        // looked up as those numbers in string form.
        cameraPosId = Random.Range(0, ConfigMgr.cameraPosConfig.Count);
        Debug.Log("  RandomCameraPos ===  " + cameraPosId);
        string[] pos = ConfigMgr.cameraPosConfig[cameraPosId.ToString()];
        Camera.main.transform.position = new Vector3(Convert.ToSingle(pos[1]), Convert.ToSingle(pos[2]),
            Convert.ToSingle(pos[3]));
    }

    /// <summary>
    /// 用户升级
    /// </summary>
    public void UserUpLevel()
    {
        CurExp = CrowdDataMgr.UserData.CurExp;
        Level = CrowdDataMgr.UserData.Level;
        // If the level has no config row, UpLevelNeedExp and Bedge keep whatever values they held
        // before.
        if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
        {
            UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
            Bedge = ConfigMgr.UserLevelConfig[Level.ToString()][2];
        }

        // At most one level is gained per call. Example: at level 2 with 150 exp and a need of
        // 100, this leaves 50 exp at level 3, both saved.
        if (CurExp >= UpLevelNeedExp)
        {
            CurExp = CurExp - UpLevelNeedExp;
            Level = Level + 1;
            CrowdDataMgr.UserData.CurExp = CurExp;
            CrowdDataMgr.UserData.Level = Level;
            // Above level 15 the new values are saved, but the crowd resize and the level-up popup
            // are skipped.
            if (Level > 15)
            {
                return;
            }

            // Resizes the crowd to the new level's base count and passes the true flag.
            GameManager.Instance.playerLeader.InitFollowerCount(CrowdDataMgr.UserData.Level - 1, true);
            if (ConfigMgr.UserLevelConfig.ContainsKey(Level.ToString()))
            {
                UpLevelNeedExp = int.Parse(ConfigMgr.UserLevelConfig[Level.ToString()][1]);
            }

            // Opens the level-up popup for the new level.
            NewChildPanel<UiLevelUpPanel>("UI/UiTips/UiLevelUpPanel").UpdateUpLevelInfo(Level);
        }
    }

    public void UpdatePlayerInfo(int level, int curExp, int maxExp)
    {
        // Checks the Level field rather than the parameter. Above 15 the display is left
        // unchanged.
        if (Level > 15)
        {
            return;
        }

        Lab_exp.text = curExp + "/" + maxExp;
        TrBedge.SetDuanweiAndXing(level);
        // Example: 2/100 gives 0.02, which the floor below raises to 0.05 so the bar never looks
        // empty.
        Img_Exp.fillAmount = curExp * 1f / maxExp;
        if (Img_Exp.fillAmount < 0.05f)
        {
            Img_Exp.fillAmount = 0.05f;
        }

        Lab_MaxScore.text = " x" + CrowdDataMgr.UserData.MaxScore;
    }

    public override void Hide()
    {
        base.Hide();
        // Closes the ad widget that Show opened.
        SoulAdsManager.Instance.CloseSoulAds();
    }
}
