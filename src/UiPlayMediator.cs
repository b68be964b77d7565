/*
 * Runs the in-game HUD for one 120-second round. Awake subscribes to player-death and kill events
 * and reads the current skin's score colour. TimeCount starts a one-second repeating tick that
 * updates the clock, slides in warnings at 60, 30 and 10 seconds and a five-second countdown, and
 * ends the round as a win at zero. A death shows a message and ends the round as a loss one second
 * later. Kills bump counters and spawn floating score text. _isDead silences later ticks,
 * isTimeUpShowTips lets the big tip slide in once until re-armed, and OnDestroy removes the
 * listeners.
 */
using System;
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using MimeZa;
using UnityEngine;
using UnityEngine.UI;
using Timer = SoulEngine.Timer;

public class UiPlayMediator : UiMediator
{
    public UiPlayPanel UiPlayPanel;
    Timer _downTimer;
    public GameObject FlapTextPrefab;

    string scoreColor = string.Empty;
    int _killCount;
    int _killFollowers;
    bool _survivalDownTime;

    /// <summary>
    /// 是否死亡
    /// </summary>
    public bool _isDead;

    bool _isVibrating;
    bool isTimeUpShowTips = true;

    protected override void Awake()
    {
        base.Awake();
        UiPlayPanel = (UiPlayPanel) Panel;
        _downTimer = gameObject.AddComponent<Timer>();
        EventControl.AddListener<Leader>(this, MesgEvent.Player_Dead, IsDead);
        EventControl.AddListener<Leader>(this, MesgEvent.Kill_Leader, KillPlayer);
        EventControl.AddListener<Follower>(this, MesgEvent.Kill_Follower, Kill_Follower);

        // Column 2 of the skin row is a colour string, converted in FlapText.
        scoreColor = ConfigMgr.SkinConfig[CrowdDataMgr.UserData.CurSkin.ToString()][2];
        _killCount = 0;
        _killFollowers = 0;
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// 计时器
    /// </summary>
    public void TimeCount()
    {
        _downTimer.StartInvokeRepeating(120, 1, () =>
        {
            if (_isDead)
            {
                return;
            }

            // Remaining seconds, counted down from the 120 passed to the timer.
            var curTime = 120f - _downTimer.CurrentTime;

            // Math.Abs(x) <= 0 only holds when x is exactly 0, so each warning fires only on a
            // tick landing exactly on 60, 30 or 10.
            if (Math.Abs(curTime - 60) <= 0)
            {
                TimeTipsShow(60);
            }

            if (Math.Abs(curTime - 30) <= 0)
            {
                TimeTipsShow(30);
            }

            if (Math.Abs(curTime - 10) <= 0)
            {
                TimeTipsShow(10);
            }

            // Example: 75 remaining shows "01:15".
            UiPlayPanel.Lab_DownTime.text = string.Format("<size=50>{0}</size>",
                TimeStr((int) (curTime / 60)) + ":" + TimeStr((int) (curTime % 60)));

            //最后五秒倒计时
            if (curTime <= 5 && curTime > 0)
            {
                TimeUpShowTips();
                // Example: 4 remaining shows "00:04".
                UiPlayPanel.Lab_FiveTimeTips.text = "00:0" + curTime;
            }

            //倒计时结束，游戏胜利
            if (curTime <= 0)
            {
                // At zero the countdown tip slides out. Then its text becomes the time-up message,
                // the flag is re-armed so it slides back in, the win sound plays, and the win ends
                // the game one second later.
                UiPlayPanel.RectTr_FiveDownTime.DOAnchorPosX(-220, 0.2f).SetEase(Ease.InExpo).OnComplete(() =>
                {
                    UiPlayPanel.Lab_FiveTimeTips.text = MultiLanguageMgr.GetText(10015);
                    isTimeUpShowTips = true;
                    TimeUpShowTips();
                    if (CrowdDataMgr.UserData.SoundOpen == 1)
                    {
                        SSoundManager.PlaySound("Sounds/win");
                    }

                    gameObject.Invoke(1f, () => { EndGame(1); });
                });
            }
        });
    }


    /// <summary>
    /// 游戏结束  1 胜利  2 失败
    /// </summary>
    public void EndGame(int type, Leader leader = null)
    {
        // type is 1 for a win (leader null) and 2 for a loss with the leader passed in. The play
        // panel is closed and Game_Over is dispatched.
        PanelRoot.WinPanel.NewChildPanel<UiSettlementPanel>("UI/UiSettlement/UiSettlementPanel").Init(type, leader);
        UiPlayPanel.CloseImmediate(false);
        EventControl.Dispatch(this, MesgEvent.Game_Over);
    }

    private void IsDead(Leader leader)
    {
        // Setting this makes every later tick return early, so a death blocks the time-up win
        // path.
        _isDead = true;
        UiPlayPanel.Lab_FiveTimeTips.text = MultiLanguageMgr.GetText(10009);
        // Re-armed so the death message slides in even if the five-second tip already showed.
        isTimeUpShowTips = true;
        TimeUpShowTips();
        UiPlayPanel.Obj_Anchor_LeftUp.SetActive(false);
        UiPlayPanel.Obj_Anchor_RightUp.SetActive(false);
        UiPlayPanel.RectTr_KillPlayerTips.gameObject.SetActive(false);
        UiPlayPanel.Lab_KillPlayerName.text = name;
        if (CrowdDataMgr.UserData.SoundOpen == 1)
        {
            SSoundManager.PlaySound("Sounds/lose");
        }

        gameObject.Invoke(1f, () => { EndGame(2, leader); });
    }

    /// <summary>
    /// 击杀玩家
    /// </summary>
    /// <param name="killedPlayer"></param>
    private void KillPlayer(Leader killedPlayer)
    {
        // A leader kill scores 10 in the floating text; a follower kill scores 1.
        _killCount++;
        UiPlayPanel.Lab_KillCount.text =
            string.Format(MultiLanguageMgr.GetText(10024) + " {0} " + MultiLanguageMgr.GetText(10013), _killCount);
        UiPlayPanel.Lab_KillPlayerName.text = killedPlayer.userName;
        // The kill tip slides in and slides back out 1.5 s later.
        UiPlayPanel.RectTr_KillPlayerTips.DOAnchorPosX(198.3f, 0.2f).SetEase(Ease.OutExpo);

        gameObject.Invoke(1.5f, () => { UiPlayPanel.RectTr_KillPlayerTips.DOAnchorPosX(-200, 0.2f).SetEase(Ease.InExpo); });

        FlapText(10, killedPlayer.transform.position);
        if (CrowdDataMgr.UserData.SoundOpen == 1)
        {
            SSoundManager.PlaySound("Sounds/ten");
        }
    }

    private void Kill_Follower(Follower follower)
    {
        _killFollowers++;
        FlapText(1, follower.transform.position);
        if (CrowdDataMgr.UserData.SoundOpen == 1)
        {
            SSoundManager.PlaySound("Sounds/one");
        }
    }

    private void TimeTipsShow(int time)
    {
        // A time of 0 or less keeps the label's previous text.
        if (time > 0)
        {
            UiPlayPanel.Lab_DownTimeTips.text = time + MultiLanguageMgr.GetText(10012);
        }

        UiPlayPanel.RectTr_DownTimeTips.DOAnchorPosX(133, 0.2f).SetEase(Ease.OutExpo);
        gameObject.Invoke(1f, () => { UiPlayPanel.RectTr_DownTimeTips.DOAnchorPosX(-205, 0.2f).SetEase(Ease.InExpo); });
    }

    private void TimeUpShowTips()
    {
        // Ticks from 5 down to 1 each call this, but only the first call after arming moves the
        // tip.
        if (isTimeUpShowTips)
        {
            isTimeUpShowTips = false;
            UiPlayPanel.RectTr_FiveDownTime.DOAnchorPosX(133, 0.2f).SetEase(Ease.OutExpo);
        }
    }

    private void FlapText(int score, Vector3 position)
    {
        if (FlapTextPrefab == null)
        {
            // The prefab is loaded on first use and then cached in the field.
            FlapTextPrefab = Resources.Load<GameObject>("Prefabs/FlapText");
        }

        Vector2 uiPosition;
        // The world point becomes a screen point, offset 10 px right and 40 px up, then
        // canvas-local coordinates.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            UiRoot.uiRoot.UiCanvas.Canvas.GetComponent<RectTransform>(),
            Camera.main.WorldToScreenPoint(position) + new Vector3(10, 40, 0),
            UiRoot.uiRoot.UiCanvas.Canvas.worldCamera, out uiPosition);

        var obj = gameObject.CreateLocalChild(FlapTextPrefab);
        obj.GetComponentInChildren<Text>().text = "+" + score;
        obj.transform.localPosition = new Vector3(uiPosition.x, uiPosition.y, 0);

        var text = obj.GetComponentInChildren<Text>();
        // +1 text is drawn at size 45 and +10 at size 90.
        text.fontSize = (score == 1) ? 45 : 90;
        text.color = scoreColor.ConvertToColor();
        // The text rises 30 units over 1 s, fades out over 0.4 s, then is destroyed.
        obj.transform.DOLocalMoveY(obj.transform.localPosition.y + 30, 1f).SetEase(Ease.OutExpo).OnComplete(() =>
        {
            DOTween.ToAlpha(() => text.color, a => text.color = a, 0, 0.4f)
                .SetEase(Ease.OutQuad)
                .OnComplete(() =>
                {
                    obj.SetActive(false);
                    Destroy(obj);
                });
        });

        // Vibration is throttled. The flag stays set until a 0.05 s scale tween, used as a timer,
        // completes, so a burst of kills triggers one vibration.
        if (CrowdDataMgr.UserData.ShockOpen == 1 && !_isVibrating)
        {
            _isVibrating = true;
            SDKManager.Instance.Vibrate(50);
            transform.DOScale(Vector3.one, 0.05f).SetEase(Ease.OutCirc).OnComplete(() => { _isVibrating = false; });
        }
    }

    string TimeStr(int time)
    {
        // Pads single digits: 5 becomes "05".
        if (time < 10)
        {
            return "0" + time;
        }

        return time + "";
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _killCount = 0;
        _killFollowers = 0;
        // Drops every listener registered with this object as owner in Awake.
        EventControl.RemvoeListener(this);
    }
}
