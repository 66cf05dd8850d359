/*
 * A posted event: an integer signal, the Fsm it belongs to, and a flag that Fsm.HandleEvent sets
 * through Consume when a transition matches.
 */
namespace FsmFramework {
	public class FsmEvent {
		bool _consumed;
		int _signal;
		
		protected FsmEvent() {}

		/// <summary>
		/// Uses signal 0, the same value as Fsm.Signal.None.
		/// </summary>
		public FsmEvent(Fsm caller): this(caller, 0) {}
		public FsmEvent(Fsm caller, int signal) {
			Caller = caller;
			_signal = signal;
		}
		
		public Fsm Caller
        {
			get; protected set;
		}

        public bool Consumed {
			get { return _consumed; }
		}

        public int Signal {
			get { return _signal; }
		}
	
		public void Consume() {
			_consumed = true;
		}
	}
}
