/// <summary>
/// Language that MultiLanguageMgr picks from the system UI culture.
/// </summary>
public enum LanguageType
{
    Chinese,
    English
}
