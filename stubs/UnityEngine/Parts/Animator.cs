// Stand-in for Unity's Animator and AnimatorStateInfo (UnityEngine): parameters and the current state per layer; every state is a 1 s clip, no clips or events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class State { public string name; public float time; }

        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        [NonSerialized] public float speed = 1f;
        /// <summary>
        /// Only stored here: unlike Unity, no transition reads these values, so the state changes
        /// only through Play.
        /// </summary>
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] Dictionary<int, State> states = new Dictionary<int, State>();

        public static int StringToHash(string name)
        {
            int h = unchecked((int)2166136261);
            foreach (char c in name) h = unchecked((h ^ c) * 16777619);
            names[h] = name;
            return h;
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void ResetTrigger(string name) { parameters[name] = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        // An unknown hash is ignored (Unity warns that the state could not be found). Without a time,
        // a state that is already playing keeps its time, another one starts at 0.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name;
            if (!names.TryGetValue(stateNameHash, out name)) return;
            if (layer < 0) layer = 0;
            State s;
            if (!states.TryGetValue(layer, out s)) states[layer] = s = new State();
            if (!float.IsNegativeInfinity(normalizedTime)) s.time = normalizedTime;
            else if (s.name != name) s.time = 0f;
            s.name = name;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            State s;
            // A layer that was never played gives an empty info here, so IsName is false and
            // length is 0, while Unity reports that layer's default state.
            return states.TryGetValue(layerIndex, out s) ? new AnimatorStateInfo(s.name, s.time) : default(AnimatorStateInfo);
        }

        void Update()
        {
            foreach (State s in states.Values) s.time += Time.deltaTime * speed;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        readonly float time;

        internal AnimatorStateInfo(string name, float time) { this.name = name; this.time = time; }

        public bool IsName(string name) { return this.name != null && this.name == name; }
        public int fullPathHash { get { return name == null ? 0 : Animator.StringToHash(name); } }
        public float normalizedTime { get { return time; } }
        public float length { get { return name == null ? 0f : 1f; } }
    }
}
