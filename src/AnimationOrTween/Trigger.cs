using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Trigger condition used to determine when to play the animation.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
        OnSelect,
        OnSelectTrue,
        OnSelectFalse,
	}
}
