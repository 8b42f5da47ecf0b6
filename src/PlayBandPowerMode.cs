/// <summary>
/// Power modes numbered from Standby at 0 up to CheckBluetooth at 4.
/// </summary>
public enum PlayBandPowerMode
{
    Standby = 0,
    SavePower = 1,
    Normal = 2,
    Performance = 3,
    CheckBluetooth = 4
}
