/*
 * Shows a loading panel for a set time: Set stores a duration and callback and shows the panel,
 * then Update adds up frame time and, once past the duration, runs the callback once and hides the
 * panel.
 */
using DG.Tweening;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;

public class UiLoadingPanel : UiPanel
{
    private bool isLoading;
    private float timer;
    private System.Action finishLoad;
    private float totalTime = 2f;

	protected override void Awake()
	{
		base.Awake();
       
	}

	protected override void Update()
    {
        if (isLoading)
        {
            timer += Time.deltaTime;
            // Strict comparison: with _time 2 the callback fires on the first frame whose
            // accumulated time exceeds 2 seconds.
            if (timer > totalTime)
            {
                isLoading = false;
                if (finishLoad != null)
                {
                    finishLoad();
                    finishLoad = null;
                }

                Hide();
               
            }
        }
    }

    public override void Show()
    {
        base.Show();
        isLoading = true;
        if (CrowdDataMgr.UserData.SoundOpen==1)
        {
            SSoundManager.PlayLoopSound("Sounds/bgm1");
            SSoundManager.Instance.LoopAudioSourc.volume = 0.5f;
        }
    }
    public void Set(float _time,string text1,string text2,System.Action act)
    {
        finishLoad = act;
        // Reset before Show so a reused panel counts from zero.
        timer = 0;
        totalTime = _time;
        Show();
    }

}
