using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// What to do when the tweening game object gets disabled.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
