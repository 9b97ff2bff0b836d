using UnityEngine;

namespace AnimationOrTween
{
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
	
	/// <summary>
	/// Sets the direction to play the animation in.
	/// </summary>
	
	public enum Direction
	{
		/// <summary>
		/// The values are signed so the direction can be used as a multiplier: -1 reverse, 1
		/// forward, 0 flip the current direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	
	/// <summary>
	/// What to do to the animated object when enabled=false happens.
	/// </summary>
	
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
	
	/// <summary>
	/// What to do to the animated object when play completes.
	/// </summary>
	
	public enum DisableCondition
	{
		/// <summary>
		/// Shares the same sign scheme as Direction: disabling happens only after playing in the
		/// matching direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
