/*
 * Records which phone sensors are available; all three start as true and are overwritten from a
 * comma-separated flag string.
 */
using System;

public class PlayBandMobileSensor
{
    public bool Magnetometer = true;
    public bool Accelerometer = true;
    public bool Gyro = true;

    public PlayBandMobileSensor()
    {
        
    }
    public PlayBandMobileSensor(string data)
    {
        Update(data);
    }

    public void Update(string data)
    {
        // The string needs at least three fields, in the order magnetometer, accelerometer, gyro,
        // and only the exact text "1" counts as true, so "1,0,1" gives true, false, true.
        string[] splitResult = data.Split(new string[] { "," }, StringSplitOptions.None);
        Magnetometer = splitResult[0] == "1";
        Accelerometer = splitResult[1] == "1";
        Gyro = splitResult[2] == "1";
    }

}
