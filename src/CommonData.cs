/// <summary>
/// State of this run only, not saved.
/// </summary>
public static class CommonData
{
    public static bool GameStart;
    public static int GameCount;
    public static int ClickSkinCount;
}
