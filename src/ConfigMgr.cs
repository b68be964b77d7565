using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tables read once from the CSV files in Resources/Config. Each row is keyed by its column 0.
/// </summary>
public static class ConfigMgr
{
    private static Dictionary<string, string[]> _skinConfig;
    private static Dictionary<string, string[]> _cameraPosConfig;
    private static Dictionary<string, string[]> _userLevelConfig;
    private static string[] _names;

    // id,name,color,unlockType,unlockValue,unlockTextId
    public static Dictionary<string, string[]> SkinConfig
    {
        get { return _skinConfig ??= ReadCsv("SkinConfig"); }
    }

    // id,x,cameraY,cameraZ,playerZ
    public static Dictionary<string, string[]> cameraPosConfig
    {
        get { return _cameraPosConfig ??= ReadCsv("CameraPos"); }
    }

    // level,exp,badge,stars
    public static Dictionary<string, string[]> UserLevelConfig
    {
        get { return _userLevelConfig ??= ReadCsv("UserLevel"); }
    }

    public static string[] Names
    {
        get { return _names ??= new List<string>(ReadCsv("Names").Keys).ToArray(); }
    }

    /// <summary>
    /// Rows of Resources/Config/name.csv after its header line, split on commas.
    /// </summary>
    internal static Dictionary<string, string[]> ReadCsv(string name)
    {
        var rows = new Dictionary<string, string[]>();
        var lines = Resources.Load<TextAsset>("Config/" + name).text.Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            var line = lines[i].TrimEnd('\r');
            if (line.Length > 0)
            {
                var row = line.Split(',');
                rows[row[0]] = row;
            }
        }

        return rows;
    }
}
