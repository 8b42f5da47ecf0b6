/// <summary>
/// Connection states run from 0 to 9, with Success at zero as the default.
/// </summary>
public enum PlayBandConnectStatus
{
    Success = 0,
    Connecting = 1,
    Failed = 2,
    DeviceFailed = 3,
    DontOpenBT = 4,
    NoBracelet= 5,
    Disconnect=6,
    AutoConnect=7,
    FirstConnect=8,
    SecondConnect=9
}
