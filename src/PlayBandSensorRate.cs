/// <summary>
/// Each value is near 1000 divided by the rate in its name, so 10 Hz gives 100 and 50 Hz gives 20.
/// </summary>
public enum PlayBandSensorRate
{
    Low_10HZ = 100,
    Low_20HZ = 50,
    Normal_25HZ = 40,
    Normal_30HZ = 32,
    Height_40HZ = 25,
    Height_50HZ = 20
}
