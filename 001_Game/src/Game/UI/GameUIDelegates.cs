using System;
using FsmFramework;

namespace Game.UI
{
	/// <summary>
	/// Delegate for state changed in game UI.
	/// </summary>
	public delegate void StateChangedHandler ( UIState previousState, UIState currentState );

	/// <summary>
	/// Delegate on loading state change.
	/// </summary>
	public delegate void LoadingStateChangedHandler ( bool currentState );
}

namespace Game.UI.Elements
{
	//////////////////////////////// SPIN CONTROLS
	
	/// <summary>
	/// Spin event handler, determines what happens when the user is done spinning and completed the prize animation.
	/// </summary>
	public delegate void SpinCompleteHandler ( Data.PrizeInfoRecord prize );

	///////////////////////////////// PRIZE EVENTS	
	/// <summary>
	/// Event structure for when the win is goten.
	/// </summary>
	public delegate void ContainerPrizeEventHandler( ContainerPrize prize );
}
