/// <summary>
/// A warning the band sends, with its message as the band wrote it.
/// </summary>
public class PlayBandWarningData : PlayBandID
{
	public string message;

	public PlayBandWarningData(string data) : base("", 0)
	{
		message = data;
	}
}
