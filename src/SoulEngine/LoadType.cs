namespace SoulEngine
{
    /// <summary>
    /// Where an asset is loaded from.
    /// </summary>
    public enum LoadType
    {
        Resources
    }
}
