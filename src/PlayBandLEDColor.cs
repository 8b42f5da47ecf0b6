/// <summary>
/// Three LED colours numbered 0 to 2, with Red as the default.
/// </summary>
public enum PlayBandLEDColor
{
    Red = 0,
    Green=1,
    Blue=2
}
