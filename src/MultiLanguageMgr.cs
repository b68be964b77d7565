using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Texts by id from Resources/Config/Language.csv (id,chinese,english) in the system language.
/// </summary>
public static class MultiLanguageMgr
{
    private static Dictionary<string, string[]> _texts;

    public static LanguageType LType
    {
        get { return CultureInfo.CurrentUICulture.Name.StartsWith("zh") ? LanguageType.Chinese : LanguageType.English; }
    }

    public static string GetText(int id)
    {
        _texts ??= ConfigMgr.ReadCsv("Language");
        return _texts[id.ToString()][LType == LanguageType.Chinese ? 1 : 2];
    }
}
