/*
 * Runs the in-match HUD: it binds its widgets, adds a UiPlayMediator at runtime and shows a kill
 * count of zero. Show starts bgm2 when sound is enabled, then StartGame sets CommonData.GameStart,
 * calls GameManager.StartGame and starts the mediator's timer. Each frame Update waits for a drag
 * on the start prompt before enabling player control, then re-ranks the leaders through
 * UIExtension.RankPlayer and redraws the leaderboard rows. The first three ranks fill rows 0–2,
 * and row 3 shows the local user only while they are ranked below third.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SoulEngine.UI;
using DG.Tweening;
using MimeZa;

public class UiPlayPanel : UiPanel {
    public UiPlayMediator Mediator;
    public Transform Tr_GameStart;
    public GameObject Obj_Anchor_LeftUp;
    public GameObject Obj_Anchor_RightUp;
    public Transform Tr_Players;
    public GameObject Obj_DownTimeTips;
    public RectTransform RectTr_KillPlayerTips;
    public RectTransform RectTr_DownTimeTips;
    public RectTransform RectTr_FiveDownTime;

    public Text Lab_DownTime;
    public Text Lab_KillCount;
    public Text Lab_FiveTimeTips;
    public Text Lab_DownTimeTips;
    public Text Lab_KillPlayerTips;
    public Text Lab_KillPlayerName;

    private Vector3 firstMousePos = Vector3.zero; 

    protected override void Awake() {
        base.Awake();
        Tr_GameStart = (Transform)UIComponents["Tr_GameStart"];
        Obj_Anchor_LeftUp = (GameObject)UIComponents["Obj_Anchor_LeftUp"];
        Obj_Anchor_RightUp = (GameObject)UIComponents["Obj_Anchor_RightUp"];
        Lab_DownTime = (Text)UIComponents["Lab_DownTime"];
        Lab_KillCount = (Text)UIComponents["Lab_KillCount"];
        Tr_Players = (Transform)UIComponents["Tr_Players"];
        Obj_DownTimeTips = (GameObject)UIComponents["Obj_DownTimeTips"];
        RectTr_DownTimeTips = (RectTransform)UIComponents["RectTr_DownTimeTips"];
        RectTr_FiveDownTime = (RectTransform)UIComponents["RectTr_FiveDownTime"];
        Lab_FiveTimeTips = (Text)UIComponents["Lab_FiveTimeTips"];
        Lab_DownTimeTips = (Text)UIComponents["Lab_DownTimeTips"];
        Lab_KillPlayerTips = (Text)UIComponents["Lab_KillPlayerTips"];
        Lab_KillPlayerName = (Text)UIComponents["Lab_KillPlayerName"];
        RectTr_KillPlayerTips = (RectTransform)UIComponents["RectTr_KillPlayerTips"];
        // The mediator is added here, not read from UIComponents, so StartGame depends on Awake
        // having run before Show.
        Mediator = gameObject.AddComponent<UiPlayMediator>();

        // The starting label is two localized strings with " 0 " between them.
        Lab_KillCount.text = MultiLanguageMgr.GetText(10024)+ " 0 " + MultiLanguageMgr.GetText(10013);
    }

    protected override void Start()
    {
        base.Start();
        ScreenAdapter.Instance.ChangeTopAchor(Obj_Anchor_LeftUp.transform, 0);
        ScreenAdapter.Instance.ChangeTopAchor(Obj_Anchor_RightUp.transform, 0);
    }

    public override void Show() {
        base.Show();
        // With sound off, nothing here changes the audio state.
        if (CrowdDataMgr.UserData.SoundOpen == 1) {
            SSoundManager.PlayLoopSound("Sounds/bgm2", SoulEngine.LoadType.Resources);
            SSoundManager.AllSoundActive(true);
            SSoundManager.Instance.LoopAudioSourc.volume = 0.5f;
        }
        StartGame();
    }

    void StartGame() {
        CommonData.GameStart = true;
        GameManager.Instance.StartGame();
        Mediator.TimeCount();
    }

    protected override void Update()
    {
        base.Update();
        if (Tr_GameStart.gameObject.activeInHierarchy && Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            firstMousePos = Input.mousePosition;
        }
        // A move of more than 3 pixels from the press point counts as a drag. Hiding the prompt
        // makes activeInHierarchy false, so player control is enabled once per prompt.
        if (Tr_GameStart.gameObject.activeInHierarchy && Input.GetMouseButton(0) && Vector3.Distance(firstMousePos, Input.mousePosition) > 3f)
        {
            firstMousePos = Input.mousePosition;
            Tr_GameStart.gameObject.SetActive(false);

            GameManager.Instance.EnablePlayerController();
        }
        // The ranking is rebuilt and every row is rewritten on each frame.
        UpdatePlayerdScore(UIExtension.RankPlayer());
    }

    /// <summary>
    /// Assumes the list is ordered best first and that Tr_Players has at least four children.
    /// Example: if the local user is fifth, row 3 is shown and reads "5-…". If the user is in the
    /// top three, row 3 is hidden. If the user is not in the list, row 3 keeps its last state.
    /// </summary>
    public void UpdatePlayerdScore(List<Leader> list) {
        for (int i = 0; i < list.Count; i++) {
            Leader leader = list[i];
            // Only the leader at index 0 gets a crown, and every other leader has it turned off
            // each frame.
            leader.ShowCrown(i == 0);
            if (i < 3) {
                UpdateItemInfo(i, Tr_Players.GetChild(i), leader);
                if (leader.userName == CrowdDataMgr.UserData.UserName) {
                    Tr_Players.GetChild(3).gameObject.SetActive(false);
                }
            }
            else if (leader.userName == CrowdDataMgr.UserData.UserName) {
                Tr_Players.GetChild(3).gameObject.SetActive(true);
                UpdateItemInfo(i, Tr_Players.GetChild(3), leader);
            }
        }
    }

    private void UpdateItemInfo(int index, Transform tr, Leader leader) {
        Text LabScore = tr.GetTextByName("LabScore");
        // Shows rank, crowd size and name, and the size counts the leader. Example: index 0 with
        // 12 followers gives "1-13  Name".
        LabScore.text = string.Format("{0}-{1}  {2}", index + 1, leader.followers.Count + 1, leader.userName);
        // The local user's row gets a tinted background in their colour at alpha 180/255 with
        // white text. Other rows hide the background and use the leader's colour for the text.
        if (leader.userName == CrowdDataMgr.UserData.UserName) {
            tr.GetChildByName("ColorImage").gameObject.SetActive(true);
            tr.GetImageByName("ColorImage").color = new Color(leader.color.r, leader.color.g, leader.color.b, 180f / 255f);
            LabScore.color = Color.white;
        }
        else {
            tr.GetChildByName("ColorImage").gameObject.SetActive(false);
            LabScore.color = leader.color;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
