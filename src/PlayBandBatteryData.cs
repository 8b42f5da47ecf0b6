/// <summary>
/// The band's battery answer: its text is the battery level's number.
/// </summary>
public class PlayBandBatteryData : PlayBandID
{
	public PlayBandBatteryStatus status;

	public PlayBandBatteryData(string data) : base("", 0)
	{
		status = (PlayBandBatteryStatus)int.Parse(data);
	}
}
