/// <summary>
/// Battery levels start at 1, so a zero value matches no member.
/// </summary>
public enum PlayBandBatteryStatus
{
    Low = 1,
    Normal,
    Good
}
