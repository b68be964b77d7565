using SoulEngine.UI;
using UnityEngine.UI;

/// <summary>
/// Short reward notice, e.g. "+10", that closes itself.
/// </summary>
public class UiTipsAwardPanel : UiPanel
{
    public Text Lab_Award;

    protected override void Awake()
    {
        base.Awake();
        Lab_Award = (Text)UIComponents["Lab_Award"];
    }

    public void Init(string text)
    {
        Show();
        Lab_Award.text = text;
        gameObject.Invoke(1.5f, () => Close());
    }
}
