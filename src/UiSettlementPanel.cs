/*
 * Shows the end-of-match result screen and pays out its rewards. Init(type, leader) calls Show,
 * which counts a played game. Type 1 fills the ranking grid through ShowPlayersRank and updates
 * the local user's stats and exp, and any other type shows the given leader and grants 1 exp.
 * expAward keeps the exp just granted, so a rewarded ad can add the same amount again. The
 * continue and background buttons may show an interstitial ad, then tear down the match managers,
 * load the "empty" scene and open a loading panel whose callback resets the match flags and closes
 * this panel.
 */
using UnityEngine.UI;
using SoulEngine.UI;
using System;
using UnityEngine.SceneManagement;
using MimeZa;
using SoulEngine;
using UnityEngine;

public class UiSettlementPanel : UiPanel
{
    public Button Btn_bgClose;
    public Text Lab_Name;
    public Text Lab_pipei;
    public Text Lab_Title;
    public GameObject Obj_Survive;
    public GameObject Obj_Dead;
    public Button Btn_Continue;
    public Button Btn_DounbleAward;

    /// <summary>
    /// Set by Init and read by Continue to pick the win or loss ad and event; 1 is a win, as in
    /// Init.
    /// </summary>
    public int _type = 1;
    /// <summary>
    /// Exp for ranks one to three, indexed by rank minus one.
    /// </summary>
    private int[] expAwards = { 20, 10, 5 };
    /// <summary>
    /// The exp granted by the last Init, which the double-award reward adds a second time.
    /// </summary>
    private int expAward;
    /// <summary>
    /// Set after a rewarded ad pays out; it stops the win-path interstitial in Continue and is
    /// reset in the loading callback.
    /// </summary>
    private bool DoubleAward=false;

    protected override void Awake() {
        base.Awake();
        Btn_bgClose = (Button)UIComponents["Btn_bgClose"];
        Btn_Continue = (Button)UIComponents["Btn_Continue"];
        Btn_DounbleAward = (Button)UIComponents["Btn_DounbleAward"];
        Lab_Name = (Text)UIComponents["Lab_Name"];
        Lab_pipei = (Text)UIComponents["Lab_pipei"];
        Lab_Title = (Text)UIComponents["Lab_Title"];
        Obj_Survive = (GameObject)UIComponents["Obj_Survive"];
        Obj_Dead = (GameObject)UIComponents["Obj_Dead"];
        DoubleAward = false;
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        // The button is disabled before Continue and re-enabled by a delayed callback, so a fast
        // second click cannot run the teardown twice.
        if (btn.name == "Btn_bgClose" && Btn_bgClose.enabled) {
            Btn_bgClose.enabled = false;
            gameObject.Invoke(1, () => { Btn_bgClose.enabled = true; });
            Continue();
        }
        if (btn.name == "Btn_DounbleAward") {
            SDKManager.Instance.Event("ml_double_click");
            // The reward applies only when the callback reports this placement. It adds expAward
            // again, which doubles the total (second place: 10 + 10), and hides the button so it
            // can be claimed only once.
            AdsManager.Instance.ShowAds("shuangbei_shiping", (name) => {
                if (name == "shuangbei_shiping")
                {
                    DoubleAward = true;
                    CrowdDataMgr.UserData.CurExp += expAward;
                    NewChildPanel<UiTipsAwardPanel>("UI/UiTips/UiTipsAwardPanel", LoadType.Resources).Init("+" + expAward);
                    Btn_DounbleAward.gameObject.SetActive(false);
                }
            });
        }
        if (btn.name == "Btn_Continue" && Btn_Continue.enabled)
        {
            Btn_Continue.enabled = false;
            gameObject.Invoke(1, () => { Btn_Continue.enabled = true; });
            Continue();
        }
    }

    public override void Show()
    {
        base.Show();
        // The counters rise on every Show, and Init always calls Show, so each Init counts one
        // game.
        CrowdDataMgr.UserData.PlayGameCount++;
        CommonData.GameCount++;
        // The double-reward button appears only if the ad is ready at the moment the panel is
        // shown.
        Btn_DounbleAward.gameObject.SetActive(AdsManager.Instance.AdsReady("shuangbei_shiping"));
    }

    // 1胜利 2失败
    public void Init(int type, Leader leader) {
        // Show runs before the labels are filled. Obj_Survive is shown only for type 1 and
        // Obj_Dead only for type 2, so any other type hides both.
        _type = type;
        Show();
        if (type == 1)
        {
            Lab_Title.text = MultiLanguageMgr.GetText(10015) + "...";
            ShowPlayersRank();
        }
        else {
            SDKManager.Instance.Event("ml_people_0");
            Lab_Name.text = leader.userName;
            Lab_Name.color = leader.color;
            CrowdDataMgr.UserData.CurExp++;
            expAward = 1;
            Lab_pipei.text = MultiLanguageMgr.GetText(10023) + "：1";
        }

        Obj_Survive.SetActive(type == 1);
        Obj_Dead.SetActive(type == 2);
    }

    private void ShowPlayersRank()
    {
        expAward = 0;
        // The grid children must be named "0" to "9". Ranks from the eleventh on are skipped, and
        // the list is taken as ordered best first.
        var ranks = UIExtension.RankPlayer().ToArray();
        var tr_grid = transform.GetChildByName("Tr_ItemGrid");
        for (int i = 0; i < ranks.Length; i++)
        {
            if (i >= 10) {
                continue;
            }
            var tr = tr_grid.Find(i + string.Empty);
            var leader = ranks[i];
            tr.GetTextByName("LabName").text = leader.userName;
            tr.GetTextByName("LabRank").text = (i + 1).ToString();
            int exp = 0;
            // Ranks one to three show a rank image and earn 20, 10 or 5. Below that, a dead leader
            // with no followers shows an icon and earns 1, and everyone else shows the rank number
            // and earns 2. Example: fourth place, alive, with 7 followers earns 2.
            if (i < 3)
            {
                tr.GetImageByName("Rank").gameObject.SetActive(true);
                tr.GetTextByName("LabRank").gameObject.SetActive(false);
                tr.GetImageByName("Icon").gameObject.SetActive(false);
                exp = expAwards[i];
            }
            else if(leader.followers.Count == 0 && leader.isDead){
                tr.GetImageByName("Rank").gameObject.SetActive(false);
                tr.GetTextByName("LabRank").gameObject.SetActive(false);
                tr.GetImageByName("Icon").gameObject.SetActive(true);
                exp = 1;
            }
            else {
                exp = 2;
                tr.GetImageByName("Rank").gameObject.SetActive(false);
                tr.GetTextByName("LabRank").gameObject.SetActive(true);
                tr.GetImageByName("Icon").gameObject.SetActive(false);
            }
            tr.GetTextByName("LabExp").text = exp.ToString();
            // The score counts the leader plus followers, but a leader with no followers shows 0
            // instead of 1. Example: 7 followers shows 8.
            int score = leader.followers.Count > 0 ? leader.followers.Count + 1 : 0;
            tr.GetTextByName("LabScore").text = score.ToString();


            if (leader.userName == CrowdDataMgr.UserData.UserName)
            {
                // Analytics bucket by crowd size: under 100, 100 to 300, over 300.
                if(leader.followers.Count + 1 < 100)
                    SDKManager.Instance.Event("ml_people_1");
                else if(leader.followers.Count + 1 >= 100 && leader.followers.Count + 1 <= 300)
                    SDKManager.Instance.Event("ml_people_100");
                else if(leader.followers.Count + 1 > 300)
                    SDKManager.Instance.Event("ml_people_300");
                CrowdDataMgr.UserData.SetMaxScore(leader.followers.Count + 1);
                CrowdDataMgr.UserData.CollectRobots += leader.followers.Count + 1;
                CrowdDataMgr.UserData.SetKillMaxCount(leader.killLeaders.Count);
                // Only the listed skin ids also add the crowd size to CollectAnimalRobots.
                if (CrowdDataMgr.UserData.CurSkin == 24 || CrowdDataMgr.UserData.CurSkin == 22 || CrowdDataMgr.UserData.CurSkin == 23 || CrowdDataMgr.UserData.CurSkin == 26 || CrowdDataMgr.UserData.CurSkin == 27 || CrowdDataMgr.UserData.CurSkin == 28)
                {
                    CrowdDataMgr.UserData.CollectAnimalRobots += leader.followers.Count + 1;
                }
                // Surviving adds to NoKilledCount, and BestAndNoKillCount also needs first place
                // with no leaders killed.
                if (!leader.isDead)
                {
                    CrowdDataMgr.UserData.NoKilledCount += 1;
                    if (i == 0 && leader.killLeaders.Count <= 0)
                    {
                        CrowdDataMgr.UserData.BestAndNoKillCount += 1;
                    }
                }
                CrowdDataMgr.UserData.LastRank = i + 1;
                // WinCount is a streak: first place adds one, and any lower rank resets it to
                // zero.
                if (i > 0)
                    CrowdDataMgr.UserData.WinCount = 0;
                else
                    CrowdDataMgr.UserData.WinCount += 1;
                // The exp is added once here and stored so the double reward can repeat it. Other
                // players' rows only display their exp.
                CrowdDataMgr.UserData.CurExp += exp;
                expAward = exp;
                tr.GetTextByName("LabName").color = Color.white;
                tr.GetTextByName("LabScore").color = Color.white;
                tr.GetImageByName("Background").color = leader.color;
            }
            else
            {
                tr.GetTextByName("LabName").color = leader.color;
                tr.GetTextByName("LabScore").color = leader.color;
            }
        }
    }

    private void Continue() {
        // A win shows the interstitial unless the double reward was taken. A loss shows its ad
        // only from Level 3 up.
        if (_type == 1)
        {
            if (DoubleAward == false)
                AdsManager.Instance.ShowAds("jixu_chaping");
            SDKManager.Instance.Event("ml_continue_click");
        }
        else
        {
            if (CrowdDataMgr.UserData.Level >= 3)
            {
                AdsManager.Instance.ShowAds("shibai_chaping");
            }
            SDKManager.Instance.Event("ml_failcontinue_click");
        }
        
        // The managers are destroyed before the scene change, the menu camera is moved through the
        // UiMenuPanel under WinPanel, and the "empty" scene is loaded. The loading panel's
        // callback then clears the match flags and closes this panel at once.
        GameManager.DestroyInstance();
        UpdateManager.DestroyInstance();
        PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().RandomCameraPos();
        SceneManager.LoadScene("empty");
        PanelRoot.PopPanel.NewChildPanel<UiLoadingPanel>("UI/UiLoading/UiLoadingPanel", LoadType.Resources)
        .Set(1, "Loading...", "Loading...", () => {
            DoubleAward = false;
            CommonData.GameStart = false;
            CloseImmediate();
            }
        );
    }

    void LoadSceneCallBack(Scene s,LoadSceneMode l)
    {
        if (s.name == "empty")
        {
            Debug.LogError(" LoadSceneCallBack ========== ");

        }
    }

    private Leader[] RankPlayer() {
        Leader[] ranks = GameManager.Instance.allLeaders.ToArray();
        int n = ranks.Length;
        for (int i = 0; i < n; i++)
        {
            for (int j = 0; j < n - i - 1; j++)
            {
                if (ranks[j].followers.Count > ranks[j + 1].followers.Count)
                {
                    Leader temp = ranks[j];
                    ranks[j] = ranks[j + 1];
                    ranks[j+1] = temp;
                }   
            }
        }
        return ranks;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // Drops any event listeners registered for this panel, so no handler runs on it after it
        // is destroyed.
        EventControl.RemvoeListener(this);
    }
}
