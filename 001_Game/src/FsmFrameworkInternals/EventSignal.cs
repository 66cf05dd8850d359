/*
 * Turns signal names into integer ids by hashing a prefixed name, and records the name so Name can
 * turn an id back into text.
 */
using System.Collections.Generic;

namespace FsmFrameworkInternals {
    public class EventSignal {

        static Dictionary<int, string> _signal = new Dictionary<int, string>();

        public static int Hash(string name) {
            var hash = ("Periscope Event Signal " + name).GetHashCode();
            // If two names hash to the same id, the name registered first is kept.
            if (!_signal.ContainsKey(hash)) {
                _signal[hash] = name;
            }

            return hash;
        }

        public static string Name(int signal) {
            if (signal == 0) return "None";

            string name;
            return _signal.TryGetValue(signal, out name) ? name : ("Unknown signal (" + signal + ")");
        }
    }
}
