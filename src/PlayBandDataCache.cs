/*
 * One slot of the device's sample cache: a copy of the sample and the direction it moved in.
 */
using UnityEngine;

public class PlayBandDataCache
{
	public PlayBandData data = new PlayBandData();
	public Vector2 direction;

	public void Update(PlayBandDataCache cache)
	{
		data = cache.data;
		direction = cache.direction;
	}

	public void Update(PlayBandData data, float currentForce, Vector2 forceDirection, float forceAngel)
	{
		this.data = new PlayBandData(data);
		direction = forceDirection;
	}
}
