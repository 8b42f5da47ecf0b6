/// <summary>
/// Holds a wristband's address string and device number; the constructor and the overridable SetID
/// always set both together.
/// </summary>
public class PlayBandID
{
    public int deviceNo;
    public string address = "";

    public PlayBandID(string deviceMac, int deviceNo)
    {
        SetID(deviceMac, deviceNo);
    }


    public virtual void SetID(string deviceMac, int deviceNo)
    {
        this.address = deviceMac;
        this.deviceNo = deviceNo;
    }
}
