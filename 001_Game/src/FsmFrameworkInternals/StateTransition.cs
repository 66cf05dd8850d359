/*
 * One transition, holding a signal, an optional target state, an action and a guard, all fixed
 * when it is built.
 */
using System;


namespace FsmFrameworkInternals {
    public class StateTransition {
		/// <summary>
		/// A transition on signal 0 with no target, action or guard.
		/// </summary>
		public StateTransition() : this(0, null, null, null) { }

        public StateTransition(int signal, State target, Action action, Func<bool> guardCondition) {
			Signal = signal;
			Action = action;
			Target = target;
			GuardCondition = guardCondition;
		}

        //  Auto Properties
		public int Signal {
			get; private set;
		}
		
        public Action Action {
			get; private set;
		}

		public State Target {
			get; private set;
		}

        public Func<bool> GuardCondition {
			get; private set;
		}
		
		// Methods
		
		public void Invoke() {
			if(Action != null) {
				Action();
			}
		}
		
		public bool Evaluate() {
			// A transition with no guard always passes.
			if(GuardCondition != null) {
				return GuardCondition();
			}
			
			return true;
		}
	}
}
