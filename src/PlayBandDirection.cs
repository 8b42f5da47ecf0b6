/*
 * Gesture enums: directions numbered 0 to 12 with 0 as none, ways of turning about Z, and a
 * timestamped record holding 4-way, 8-way and Z directions.
 */
using System;

public enum PlayBandDirection
{
    NoWay = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
    LeftUp = 5,
    RightUp = 6,
    LeftDown = 7,
    RightDown = 8,
    Forward = 9,
    Back = 10,
    Toward = 11,
    Direction_135_315 = 12
}



public enum PlayBandAngleWay
{
    /// <summary>
    /// None is -1, so the default value 0 matches no member.
    /// </summary>
    ZWay_None = -1,
    ZWay_Left = 1,
    ZWay_Right = 2
}
internal struct ShakeData
{
    public DateTime time;
    public PlayBandDirection direction4Way;
    public PlayBandDirection direction8Way;
    public PlayBandDirection directionZWay;
}
