using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// What to do if the tweening game object is currently disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
