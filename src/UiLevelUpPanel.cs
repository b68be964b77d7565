using SoulEngine.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// New level notice with its badge; closes on its button or after two seconds.
/// </summary>
public class UiLevelUpPanel : UiPanel
{
    public Text Lab_Level;
    public Transform Tr_Bedge;

    protected override void Awake()
    {
        base.Awake();
        Lab_Level = (Text)UIComponents["Lab_Level"];
        Tr_Bedge = (Transform)UIComponents["Tr_Bedge"];
    }

    public void UpdateUpLevelInfo(int level)
    {
        Show();
        Lab_Level.text = "Lv." + level;
        Tr_Bedge.SetDuanweiAndXing(level);
        gameObject.Invoke(2f, () => Close());
    }

    public override void BtnClick(GameObject btn)
    {
        base.BtnClick(btn);
        if (btn.name == "Btn_Close")
        {
            Close();
        }
    }
}
