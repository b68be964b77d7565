/// <summary>
/// Holds message event names as string constants; each value is its constant's name with the
/// underscores removed, for example Skin_Main_Unlock is SkinMainUnlock.
/// </summary>
public class MesgEvent
{
    public const string Game_Start = "GameStart";
    public const string Game_Over = "GameOver";
    public const string Main_Pay = "MainPay";
    public const string Skin_Unlock = "SkinUnlock";
    public const string Skin_Main_Unlock = "SkinMainUnlock";
    public const string Player_Dead = "PlayerDead";
    public const string Kill_Leader = "KillLeader";
    public const string Kill_Follower = "KillFollower";
}
