/*
 * Debug output of the band scenes, and the tag of the ground that the band cursor can hit.
 */
using UnityEngine;

public class PlayBandMouse
{
	public const string TagClick = "PlayBandClick";

	public static void pblog(string msg, string key, bool show = false)
	{
		Debug.Log(msg);
	}
}
