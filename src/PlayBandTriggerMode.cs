/// <summary>
/// Trigger levels count up from tEasy at zero, while tNone and tAtWill take negative values.
/// </summary>
public enum PlayBandTriggerMode
{
    tNone = -2,
    tAtWill = -1,
    tEasy = 0,
    tNormal = 1,
    tHard = 2
}
