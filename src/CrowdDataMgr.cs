/*
 * Keeps the player's progress in PlayerPrefs and unlocks skins from it. UserInfo caches nothing:
 * each property is a PlayerPrefs read or write keyed by the property's name.
 * UnLockNewSkinAndNotice goes through the SkinConfig rows and compares each row's unlock value
 * with the statistic that Statistic picks for its unlock type. It records new skins in OwnSkins
 * and announces them all in one event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SoulEngine;
using UnityEngine;

/// <summary>
/// The player's saved data. Every property reads and writes PlayerPrefs, so each change is kept.
/// </summary>
public static class CrowdDataMgr
{
    /// <summary>
    /// Holds no fields; all state lives in PlayerPrefs, so the single shared UserData is enough.
    /// </summary>
    public class UserInfo
    {
        // The PlayerPrefs key of each property is its name.
        private static int Get(int defaultValue, [CallerMemberName] string key = null)
        {
            // CallerMemberName fills in key with the calling property's name, so Level's getter
            // reads key "Level" with default 1.
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        private static void Set(int value, [CallerMemberName] string key = null)
        {
            PlayerPrefs.SetInt(key, value);
        }

        private static string GetString(string defaultValue, [CallerMemberName] string key = null)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        private static void SetString(string value, [CallerMemberName] string key = null)
        {
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>
        /// Renaming a property changes its key, and the value saved under the old name is no longer
        /// read.
        /// </summary>
        public string UserName { get => GetString("Player"); set => SetString(value); }
        public int Level { get => Get(1); set => Set(value); }
        public int CurExp { get => Get(0); set => Set(value); }
        public int CurSkin { get => Get(0); set => Set(value); }
        public int SoundOpen { get => Get(1); set => Set(value); }
        public int ShockOpen { get => Get(1); set => Set(value); }
        public int MaxScore { get => Get(0); set => Set(value); }
        public int PlayGameCount { get => Get(0); set => Set(value); }
        public int LoignTime { get => Get(0); set => Set(value); }
        public int LoignCount { get => Get(0); set => Set(value); }
        public int CollectRobots { get => Get(0); set => Set(value); }
        public int CollectAnimalRobots { get => Get(0); set => Set(value); }
        public int NoKilledCount { get => Get(0); set => Set(value); }
        public int BestAndNoKillCount { get => Get(0); set => Set(value); }
        public int LastRank { get => Get(0); set => Set(value); }
        public int WinCount { get => Get(0); set => Set(value); }
        public int KillMaxCount { get => Get(0); set => Set(value); }

        /// <summary>
        /// Owned skin ids as a comma list, e.g. "0,3,5". Skin 0 is owned from the start.
        /// </summary>
        public string OwnSkins { get => GetString("0"); set => SetString(value); }

        public bool IsGetSkin(int id)
        {
            // Compares whole items, so id 3 is not found in "0,13".
            return Array.IndexOf(OwnSkins.Split(','), id.ToString()) >= 0;
        }

        public void GetSkin(int id)
        {
            if (!IsGetSkin(id))
            {
                // Appends after the last item: "0" with id 3 becomes "0,3".
                OwnSkins = OwnSkins + "," + id;
            }
        }

        public void SetMaxScore(int score)
        {
            // Keeps the higher of the saved best and the new score, so a lower score never
            // replaces it.
            MaxScore = Math.Max(MaxScore, score);
        }

        public void SetKillMaxCount(int count)
        {
            KillMaxCount = Math.Max(KillMaxCount, count);
        }
    }

    public static UserInfo UserData = new UserInfo();

    /// <summary>
    /// The statistic that a SkinConfig unlockType is measured on. Type 0 is free.
    /// </summary>
    private static int Statistic(int unlockType)
    {
        switch (unlockType)
        {
            case 1: return UserData.PlayGameCount;
            case 2: return UserData.LoignCount;
            case 3: return UserData.MaxScore;
            case 4: return UserData.CollectRobots;
            case 5: return UserData.KillMaxCount;
            case 6: return UserData.NoKilledCount;
            case 7: return UserData.BestAndNoKillCount;
            case 8: return UserData.WinCount;
            case 9: return UserData.Level;
            // Type 0 and any unknown type give 0, so such a row unlocks only when its unlock value
            // is 0 or less.
            default: return 0;
        }
    }

    /// <summary>
    /// Makes owned every skin whose unlock condition the statistics meet and dispatches their ids:
    /// Skin_Main_Unlock for type 2 (the menu), else Skin_Unlock.
    /// </summary>
    public static void UnLockNewSkinAndNotice(int type)
    {
        var newIds = new List<int>();
        foreach (var row in ConfigMgr.SkinConfig.Values)
        {
            int id = int.Parse(row[0]);
            // row[3] is the unlock type and row[4] the unlock value. For example, a type 3 row
            // with value 200 unlocks once MaxScore reaches 200. int.Parse throws on a cell that is
            // not a number.
            if (!UserData.IsGetSkin(id) && Statistic(int.Parse(row[3])) >= int.Parse(row[4]))
            {
                UserData.GetSkin(id);
                newIds.Add(id);
            }
        }

        // No event is sent when nothing new was unlocked.
        if (newIds.Count > 0)
        {
            EventControl.Dispatch<List<int>>(null, type == 2 ? MesgEvent.Skin_Main_Unlock : MesgEvent.Skin_Unlock, newIds);
        }
    }
}
