/*
 * A small finite state machine. States come from CreateState; the first one becomes the start
 * state unless SetStartState replaces it. Start enters that state once. Post queues events and
 * dispatches them one at a time to the active state. For each event, the first transition with a
 * matching signal whose guard passes is taken. A transition with a target exits the old state,
 * runs its action, then enters the new one; a transition without a target only runs its action.
 */
using System;
using System.Collections.Generic;
using FsmFrameworkInternals;


namespace FsmFramework {
	public class Fsm {

		State _activeState;
		State _startState;
		List<FsmEvent> _eventQueue = new List<FsmEvent>();
		/// <summary>
		/// Every added state, in creation order; the array is rebuilt one longer on each Add.
		/// </summary>
		State[] _substates = new State[0];
		
		public Fsm() {
		}
		
		public FsmEvent CurrentEvent {
			get {
				// While a dispatch is running this is the event being handled; outside one it is
				// null.
				return (_eventQueue.Count > 0) ? _eventQueue[0] : null;
			}
		}
		
		public IState CreateState(string name, Action entryAction = null, Action exitAction = null) {
			return Add(new State(this, name, entryAction, exitAction));
		}
		
		public void Post(int signal) {
			Post(new FsmEvent(this, signal));
		}
		
		public void Post(FsmEvent fsmEvent) {
			_eventQueue.Add(fsmEvent);
			// Only the outermost Post drains the queue. A Post made from inside a handler is
			// appended and handled afterwards, in order. If a handler throws, the failed event and
			// those it posted are dropped, so the next Post drains again.
			if (_eventQueue[0] == fsmEvent) {
				try {
					while(_eventQueue.Count > 0) {
						HandleEvent(_eventQueue[0]);
						_eventQueue.RemoveAt(0);
					}
				} finally {
					_eventQueue.Clear();
				}
			}
		}
		
		public void Start() {
			// Calling Start again after a state is active does nothing; with no start state it
			// also does nothing.
			if (_activeState != null) return;
			
			if (_startState != null) {
				_activeState = _startState;
				_activeState.Enter();
			}
		}

		
		public void SetStartState(IState target) {
            // An IState that is not a State becomes null here, and Start then enters nothing.
            _startState = target as State;
        }
		
		
		State Add(State state) {
			if (state == null) return null;
			
			var count = 1;
			var stemp = _substates;
			if (_startState == null) {
				_startState = state;
			}
			
			count += stemp.Length;
			_substates = new State[count];
			stemp.CopyTo(_substates, 0);
			_substates[count - 1] = state;
			
			return state;
		}
		
		void HandleEvent(FsmEvent fsmEvent) {
			// Events posted before Start find no active state, so they are removed from the queue
			// unhandled.
			if(_activeState == null) return;
				
			var transition = _activeState.TransitionFindAndEvaluate(fsmEvent.Signal);
			if(transition != null) {
				fsmEvent.Consume();
				// Exit runs before the action and Enter after it, so the action sees the old state
				// still active.
				if(transition.Target != null) {
					_activeState.Exit();
					transition.Invoke();
					_activeState = transition.Target;
					_activeState.Enter();
					
				} else {
					transition.Invoke();
				}
			}
		}
		

		
		/// <summary>
		/// Signal ids for common engine callbacks; None is 0, which EventSignal.Name reports as
		/// "None".
		/// </summary>
		public class Signal : EventSignal {
			public static int None = 0;
			public static int FixedUpdate = EventSignal.Hash("FixedUpdate");
			public static int LateUpdate = EventSignal.Hash("LateUpdate");
			public static int Update = EventSignal.Hash("Update");
		}
	}
}
