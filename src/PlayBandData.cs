/*
 * One band sample: orientation, its Euler angles, acceleration and the velocity the device works
 * out. The device edits the Vector3 fields of the sample it is given in place.
 */
using UnityEngine;

public class PlayBandData
{
	public Quaternion Rotation = Quaternion.identity;
	public Vector3 EulerAngles;
	public Vector3 Acceleration;
	public Vector3 Velocity;

	public PlayBandData()
	{
	}

	public PlayBandData(PlayBandData data)
	{
		Rotation = data.Rotation;
		EulerAngles = data.EulerAngles;
		Acceleration = data.Acceleration;
		Velocity = data.Velocity;
	}
}
