namespace GCUI
{
    /// <summary>
    /// LED status enumeration
    /// </summary>
    public enum LedStatus
    {
        None = -1,
        LedStatusOn,
        LedStatusOff
    }

    /// <summary>
    /// LED areas enumeration
    /// </summary>
    public enum LedAreas
    {
        None = -1,
        Logo = 99,
        VBadge = 98,
        Highlights = 97
    }

    /// <summary>
    /// LED patterns enumeration
    /// </summary>
    public enum LedPatterns
    {
        None = -1,
        Static,
        Music = 2,
        Breathing = 3
    }

    /// <summary>
    /// LED types enumeration
    /// </summary>
    public enum LedTypes
    {
        None = -1,
        Vivid,
        Normal,
        Gentle
    }
}
