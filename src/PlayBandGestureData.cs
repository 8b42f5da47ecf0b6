/// <summary>
/// Holds a gesture name paired with its float accuracy rate.
/// </summary>
public class PlayBandGestureData
{
	public string strName;
	public float accuracyRate;
}
