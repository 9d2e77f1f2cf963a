// Stand-in for the Unity engine (UnityEngine): Animator, its state info and the controller asset,
// which the start describes (states with lengths, parameters, transitions).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int nameHash;
        public float normalizedTime;
    }

    // Conditions are written "trigger", "bool", "!bool" or "int=value".
    public class RuntimeAnimatorController : Object
    {
        internal class StateInfo
        {
            public string name;
            public int hash;
            public float length;
            public string next;
        }

        internal class TransitionInfo
        {
            public string from;
            public string to;
            public string[] conditions;
        }

        internal readonly Dictionary<string, StateInfo> states = new Dictionary<string, StateInfo>();
        internal readonly List<TransitionInfo> transitions = new List<TransitionInfo>();
        internal readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        internal readonly HashSet<string> triggers = new HashSet<string>();
        internal readonly string defaultState;

        /// <summary>
        /// Unity's RuntimeAnimatorController has no public constructor and no builder methods such
        /// as State, Int, Bool, Trigger or Transition. There its states, parameters and transitions
        /// come from an asset made in the editor, while this stub builds them in code.
        /// </summary>
        public RuntimeAnimatorController(string defaultState)
        {
            this.defaultState = FullName(defaultState);
            State(defaultState);
        }

        static string FullName(string state)
        {
            return state.Contains(".") ? state : "Base Layer." + state;
        }

        // A state with its length in seconds; with next, it moves there when its length has run.
        public RuntimeAnimatorController State(string state, float length = 1f, string next = null)
        {
            string full = FullName(state);
            states[full] = new StateInfo { name = full, hash = Animator.StringToHash(full), length = length, next = next == null ? null : FullName(next) };
            return this;
        }

        public RuntimeAnimatorController Int(string parameter, int value)
        {
            ints[parameter] = value;
            return this;
        }

        public RuntimeAnimatorController Bool(string parameter)
        {
            bools[parameter] = false;
            return this;
        }

        public RuntimeAnimatorController Trigger(params string[] parameters)
        {
            triggers.UnionWith(parameters);
            return this;
        }

        // from null: from any state.
        public RuntimeAnimatorController Transition(string from, string to, params string[] conditions)
        {
            transitions.Add(new TransitionInfo { from = from == null ? null : FullName(from), to = FullName(to), conditions = conditions });
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        RuntimeAnimatorController.StateInfo current;
        float normalizedTime;

        // FNV-1a, stable across runs.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        void Begin()
        {
            if (current != null || runtimeAnimatorController == null)
            {
                return;
            }
            foreach (KeyValuePair<string, int> entry in runtimeAnimatorController.ints)
            {
                ints[entry.Key] = entry.Value;
            }
            foreach (KeyValuePair<string, bool> entry in runtimeAnimatorController.bools)
            {
                bools[entry.Key] = entry.Value;
            }
            Enter(runtimeAnimatorController.defaultState);
        }

        void Enter(string state)
        {
            current = runtimeAnimatorController.states[state];
            normalizedTime = 0f;
        }

        public void SetTrigger(string name)
        {
            Begin();
            triggers.Add(name);
        }

        public void SetInteger(string name, int value)
        {
            Begin();
            ints[name] = value;
        }

        public int GetInteger(string name)
        {
            Begin();
            int value;
            return ints.TryGetValue(name, out value) ? value : 0;
        }

        public void SetBool(string name, bool value)
        {
            Begin();
            bools[name] = value;
        }

        /// <summary>
        /// layerIndex is ignored because only the base layer exists here, whereas Unity uses it to
        /// pick the layer whose state is returned.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Begin();
            return current == null ? new AnimatorStateInfo() : new AnimatorStateInfo { nameHash = current.hash, normalizedTime = normalizedTime };
        }

        // At most one transition a frame; the triggers it tests are used up by it.
        internal void Advance(float deltaTime)
        {
            Begin();
            if (current == null)
            {
                return;
            }
            foreach (bool anyState in new[] { true, false })
            {
                foreach (RuntimeAnimatorController.TransitionInfo transition in runtimeAnimatorController.transitions)
                {
                    bool fromHere = anyState ? transition.from == null && (transition.to != current.name || UsesTrigger(transition.conditions)) : transition.from == current.name;
                    if (fromHere && Holds(transition.conditions))
                    {
                        foreach (string condition in transition.conditions)
                        {
                            triggers.Remove(condition);
                        }
                        // The target state starts at once with normalizedTime 0, while Unity can
                        // blend over the transition's duration and wait for an exit time first.
                        Enter(transition.to);
                        return;
                    }
                }
            }
            normalizedTime += deltaTime * speed / (current.length > 0f ? current.length : 1f);
            if (current.next != null && normalizedTime >= 1f)
            {
                Enter(current.next);
            }
        }

        // A transition from any state re-enters the state it is in only when a trigger fires it.
        bool UsesTrigger(string[] conditions)
        {
            foreach (string condition in conditions)
            {
                if (runtimeAnimatorController.triggers.Contains(condition))
                {
                    return true;
                }
            }
            return false;
        }

        bool Holds(string[] conditions)
        {
            foreach (string condition in conditions)
            {
                int equals = condition.IndexOf('=');
                bool holds;
                if (equals > 0)
                {
                    holds = GetInteger(condition.Substring(0, equals)) == int.Parse(condition.Substring(equals + 1));
                }
                else if (condition.StartsWith("!"))
                {
                    bool value;
                    holds = !(bools.TryGetValue(condition.Substring(1), out value) && value);
                }
                else
                {
                    bool value;
                    holds = triggers.Contains(condition) || (bools.TryGetValue(condition, out value) && value);
                }
                if (!holds)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
