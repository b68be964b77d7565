using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UIExtension
{
    /// <summary>
    /// The leaders, largest crowd first; equal crowds keep their list order.
    /// </summary>
    public static List<Leader> RankPlayer()
    {
        return GameManager.Instance.allLeaders.OrderByDescending(l => l.followers.Count).ToList();
    }

    /// <summary>
    /// "#RRGGBB" or "RRGGBB" to an opaque Color.
    /// </summary>
    public static Color ConvertToColor(this string hex)
    {
        hex = hex.TrimStart('#');
        return new Color(Convert.ToInt32(hex.Substring(0, 2), 16) / 255f,
            Convert.ToInt32(hex.Substring(2, 2), 16) / 255f,
            Convert.ToInt32(hex.Substring(4, 2), 16) / 255f, 1f);
    }

    /// <summary>
    /// Badge name on child "Duanwei", and the first `stars` children of "Xing" shown.
    /// </summary>
    public static void SetDuanweiAndXing(this Transform tr, int level)
    {
        string[] row = ConfigMgr.UserLevelConfig[level.ToString()];
        tr.GetTextByName("Duanwei").text = row[2];
        int stars = int.Parse(row[3]);
        Transform xing = tr.GetChildByName("Xing");
        for (int i = 0; i < xing.childCount; i++)
        {
            xing.GetChild(i).gameObject.SetActive(i < stars);
        }
    }
}
