/// <summary>
/// Turning point of one velocity axis: none, a maximum or a minimum.
/// </summary>
public enum PlayBandVelocityCursor
{
	dVCursorNone,
	dVCursorMax,
	dVCursorMin
}
