/*
 * Scales the settings panel in when it opens and keeps its sound and vibration toggles in step
 * with the 1/0 flags in CrowdDataMgr.UserData. Show calls SwitchState with isDefault true, so
 * opening the panel redraws the toggles and applies the sound flag without restarting the music. A
 * toggle button flips one flag and calls SwitchState with no argument, so turning sound on also
 * restarts the loop track. The close buttons close the panel.
 */
using UnityEngine;
using SoulEngine.UI;
using DG.Tweening;

public class UISettingPanel : UiPanel
{
    public Transform Tr_tween;
    public GameObject Obj_SoundOpen;
    public GameObject Obj_ShakeOpen;
    public GameObject Obj_SoundClose;
    public GameObject Obj_ShakeClose;

    public RectTransform RectTr_sound;
    public RectTransform RectTr_shake;

    /// <summary>
    /// Each field is fetched from UIComponents under a key equal to its own name and cast to the
    /// field's type, so the key and the field type must match.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Tr_tween = (Transform)UIComponents["Tr_tween"];
        Obj_SoundOpen = (GameObject)UIComponents["Obj_SoundOpen"];
        Obj_ShakeOpen = (GameObject)UIComponents["Obj_ShakeOpen"];
        Obj_SoundClose = (GameObject)UIComponents["Obj_SoundClose"];
        Obj_ShakeClose = (GameObject)UIComponents["Obj_ShakeClose"];
        RectTr_sound = (RectTransform)UIComponents["RectTr_sound"];
        RectTr_shake = (RectTransform)UIComponents["RectTr_shake"];
    }

    public override void Show()
    {
        base.Show();
        // Scale is reset to zero before the tween, so every Show grows the panel from nothing to
        // full size over 0.3 s, even if a previous tween left it part-way.
        Tr_tween.localScale = Vector3.zero;
        Tr_tween.DOScale(1, 0.3f).SetEase(Ease.OutExpo);
        SwitchState(true);
    }

    /// <summary>
    /// The open and close objects test ==1 and ==0 separately, so a flag that is neither 0 nor 1
    /// hides both and slides the knob to +30.
    /// </summary>
    void SwitchState(bool isDefault = false)
    {
        Obj_SoundOpen.SetActive(CrowdDataMgr.UserData.SoundOpen == 1);
        Obj_ShakeOpen.SetActive(CrowdDataMgr.UserData.ShockOpen == 1);
        Obj_SoundClose.SetActive(CrowdDataMgr.UserData.SoundOpen == 0);
        Obj_ShakeClose.SetActive(CrowdDataMgr.UserData.ShockOpen == 0);

        // Each knob slides to x = -30 when its flag is 1 and to +30 otherwise, over 0.3 s.
        if (CrowdDataMgr.UserData.SoundOpen == 1)
        {
            RectTr_sound.DOAnchorPosX(-30, 0.3f).SetEase(Ease.OutExpo);
        }
        else
        {
            RectTr_sound.DOAnchorPosX(30, 0.3f).SetEase(Ease.OutExpo);
        }
        if (CrowdDataMgr.UserData.ShockOpen == 1)
        {
            RectTr_shake.DOAnchorPosX(-30, 0.3f).SetEase(Ease.OutExpo);
        }
        else
        {
            RectTr_shake.DOAnchorPosX(30, 0.3f).SetEase(Ease.OutExpo);
        }

        // Sound is switched as a whole from the flag; when it is on, bgm1 is restarted only on a
        // button click (isDefault false), but the loop volume is set to 0.5 on every call.
        SSoundManager.AllSoundActive(CrowdDataMgr.UserData.SoundOpen == 1);
        if (CrowdDataMgr.UserData.SoundOpen == 1)
        {
            if (!isDefault)
            {
                SSoundManager.PlayLoopSound("Sounds/bgm1", SoulEngine.LoadType.Resources);
            }
            SSoundManager.Instance.LoopAudioSourc.volume = 0.5f;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        // This is a separate if rather than an else-if, but the names differ, so one click matches
        // at most one branch.
        if (btn.name == "Btn_bgClose" || btn.name == "Btn_Close")
        {
            Close();
        }
        if (btn.name == "Btn_sound")
        {
            // Any value other than 1 turns into 1, so a broken flag becomes "on" after one click.
            if (CrowdDataMgr.UserData.SoundOpen == 1)
            {
                CrowdDataMgr.UserData.SoundOpen = 0;
            }
            else
            {
                CrowdDataMgr.UserData.SoundOpen = 1;
            }
            SwitchState();
        }
        else if (btn.name == "Btn_shake")
        {
            if (CrowdDataMgr.UserData.ShockOpen == 1)
            {
                CrowdDataMgr.UserData.ShockOpen = 0;
            }
            else
            {
                CrowdDataMgr.UserData.ShockOpen = 1;
            }
            SwitchState();
        }
    }

    protected void Click()
    {
        Close();
    }
}
