/*
 * One state of an Fsm, with optional entry and exit actions and its outgoing transitions in
 * creation order. Fsm calls Enter and Exit around a change of state and asks
 * TransitionFindAndEvaluate which transition an event takes.
 */
using System;
using FsmFramework;


namespace FsmFrameworkInternals {
	public class State : IState {
		string _name;

        Fsm _fsm;
        public Fsm Fsm {
            get { return _fsm; }
        }

        StateTransition[] _transition;
		
		Action _entryAction, _exitAction;

		#region Fields

		/// <summary>
		///  Initializes a new instance of the <see cref="State"/> class.
		///  PS: This is a default constructor, not a default state!
		/// </summary>
		public State() : this(null, string.Empty, null, null) { }
		
		/// <summary>
		///  Initializes a new instance of the <see cref="State"/> class.
		/// </summary>
		/// <param name="name"> the state name</param>
		public State(string name) : this(null, name, null, null) { }

        /// <summary>
        /// The parameterless and name-only constructors pass a null Fsm.
        /// </summary>
        public State(Fsm fsm, string name, Action entryAction = null, Action exitAction = null) {
            _fsm = fsm;
            _name = name;
            _entryAction = entryAction;
            _exitAction = exitAction;
        }
		
		// Properties

		public string Name { get { return _name; } }

        #endregion

        #region State Methods

        public void Enter() {
			if(_entryAction != null) {
				_entryAction();
			}
		}
		
		public void Exit() {
			if(_exitAction != null) {
				_exitAction();
			}
		}

        /// <summary>
        /// A transition without a target: only its action runs, and Exit and Enter are not called.
        /// </summary>
        public void CreateTransition(int signal, Action transitionAction, Func<bool> guardCondition = null) {
            TransitionAdd(new StateTransition(signal, null, transitionAction, guardCondition));
        }

        public void CreateTransition(int signal, IState target, Action transitionAction = null, Func<bool> guardCondition = null) {
            // An IState that is not a State casts to null, so that transition acts like one
            // without a target.
            TransitionAdd(new StateTransition(signal, target as State, transitionAction, guardCondition));
        }

        /// <summary>
        /// Transitions are checked in the order they were added. A guard is called only when the
        /// signal matches, and the first guard that passes wins. With two transitions on the same
        /// signal whose guards are false and then true, the second one is returned.
        /// </summary>
        public StateTransition TransitionFindAndEvaluate(int signal) {
            if (_transition != null) {
                for (int i = 0; i < _transition.Length; ++i) {
                    if (signal == _transition[i].Signal && _transition[i].Evaluate())
                        return _transition[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Copies into an array one longer on each add, so the order of creation is kept.
        /// </summary>
        void TransitionAdd(StateTransition transition) {
            var count = 1;
            var ttemp = _transition;

            if (ttemp != null) {
                count += ttemp.Length;
            }

            _transition = new StateTransition[count];
            if (ttemp != null) {
                ttemp.CopyTo(_transition, 0);
            }
            _transition[count - 1] = transition;
        }

        #endregion
    }
}
