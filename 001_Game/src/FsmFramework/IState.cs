using System;

namespace FsmFramework
{
	/// <summary>
	/// IState - State machine state interface.
	/// </summary>
	/// <see cref='FsmFramework.State'/>
	public interface IState
	{
		/// <summary>
		/// Gets the state name.
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// Create a new self transition.
		/// </summary>
		/// <param name='signal'>
		/// Signal to fire the transition.
		/// </param>
		/// <param name='transitionAction'>
		/// Action to perform during transition.
		/// </param>
		/// <param name='guardCondition'>
		/// A predicate to test before transitioning.
		/// </param>
		void CreateTransition( int signal, Action transitionAction, Func<bool> guardCondition = null );
		
		/// <summary>
		/// Create a new transition.
		/// </summary>
		/// <param name='signal'>
		/// Signal to fire transition.
		/// </param>
		/// <param name='target'>
		/// Target state.
		/// </param>
		/// <param name='transitionAction'>
		/// Action to perform during transition.
		/// </param>
		/// <param name='guardCondition'>
		/// A predicate to test before transitioning.
		/// </param>
		void CreateTransition( int signal, IState target, Action transitionAction = null, Func<bool> guardCondition = null );
	}
}
