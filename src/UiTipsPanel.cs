using System.Collections.Generic;
using SoulEngine;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's skin unlock notice: names the newly owned skins, then hides on its button or after
/// two seconds.
/// </summary>
public class UiTipsPanel : UiPanel
{
    public GameObject Obj_Content;
    public Text Lab_Tips;

    protected override void Awake()
    {
        base.Awake();
        Obj_Content = (GameObject)UIComponents["Obj_Content"];
        Lab_Tips = (Text)UIComponents["Lab_Tips"];
        EventControl.AddListener<List<int>>(this, MesgEvent.Skin_Main_Unlock, ShowUnlock);
    }

    private void ShowUnlock(List<int> ids)
    {
        var names = new List<string>();
        foreach (var id in ids)
        {
            names.Add(ConfigMgr.SkinConfig[id.ToString()][1]);
        }

        Lab_Tips.text = string.Join(", ", names);
        Obj_Content.SetActive(true);
        // A newer notice restarts the two seconds.
        CancelInvoke();
        Invoke("HideContent", 2f);
    }

    private void HideContent()
    {
        Obj_Content.SetActive(false);
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        if (btn.name == "Btn_Close")
        {
            CancelInvoke();
            HideContent();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventControl.RemvoeListener(this);
    }
}
