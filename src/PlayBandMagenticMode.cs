/// <summary>
/// Motion modes numbered 0 to 2; zero, and so the default, is Magentic.
/// </summary>
public enum PlayBandMagenticMode
{
    Magentic = 0,
    Gyro = 1,
    NoMove = 2
}
