using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Tween direction.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
