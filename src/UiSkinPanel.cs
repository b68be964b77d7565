using System.Collections.Generic;
using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skin list opened from the menu: equips owned skins and tells how a locked one is unlocked.
/// </summary>
public class UiSkinPanel : UiPanel
{
    public Transform Tr_Grid;
    public Text Lab_Unlock;

    private List<UiSkinItem> _items = new List<UiSkinItem>();

    protected override void Awake()
    {
        base.Awake();
        Tr_Grid = (Transform)UIComponents["Tr_Grid"];
        Lab_Unlock = (Text)UIComponents["Lab_Unlock"];
    }

    public override void Show()
    {
        base.Show();
        Lab_Unlock.gameObject.SetActive(false);
        // Items are made after Awake, so their Btn_ and Img_ children stay out of UIComponents.
        var prefab = Resources.Load<GameObject>("UI/UISkin/UiSkinItem");
        foreach (var key in ConfigMgr.SkinConfig.Keys)
        {
            var item = Instantiate(prefab, Tr_Grid).GetComponent<UiSkinItem>();
            item.gameObject.name = key;
            item.id = int.Parse(key);
            item.Init(this);
            _items.Add(item);
        }
    }

    public void SkinState(int id)
    {
        if (CrowdDataMgr.UserData.IsGetSkin(id))
        {
            CrowdDataMgr.UserData.CurSkin = id;
            Lab_Unlock.gameObject.SetActive(false);
        }
        else
        {
            // Columns 4 and 5 of the row: the unlock value and the text id that formats it.
            string[] row = ConfigMgr.SkinConfig[id.ToString()];
            Lab_Unlock.text = string.Format(MultiLanguageMgr.GetText(int.Parse(row[5])), row[4]);
            Lab_Unlock.gameObject.SetActive(true);
        }

        foreach (var item in _items)
        {
            item.RefreshItem(id);
        }
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        if (btn.name == "Btn_Close")
        {
            // A previewed locked skin is taken off again.
            GameManager.Instance.SpawnPlayer(CrowdDataMgr.UserData.CurSkin);
            PanelRoot.WinPanel.GetChildPanel<UiMenuPanel>().Mediator.TweenPlay(true);
            Close();
        }
    }
}
