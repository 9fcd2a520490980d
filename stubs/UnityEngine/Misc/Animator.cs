// Stand-in for Unity's Animator: named states with lengths, parameters, and host-registered event methods (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string stateName, float length, float normalizedTime)
        {
            this.stateName = stateName;
            this.length = length;
            this.normalizedTime = normalizedTime;
        }

        public float length { get; }
        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private readonly Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, string[]> boolMessages = new Dictionary<string, string[]>();
        private string state = "";
        private float stateStart;

        // Host-side: the state playing now ("" before the first Play).
        public string currentState
        {
            get { return state; }
        }

        // Host-side: how long a state's clip lasts (unknown states last 1 s).
        public void SetStateLength(string stateName, float seconds)
        {
            stateLengths[stateName] = seconds;
        }

        // Host-side: the clip events of the scene; when the bool turns on or off, that method is sent to this object.
        public void SendOnBool(string parameter, string methodOnTrue, string methodOnFalse)
        {
            boolMessages[parameter] = new[] { methodOnTrue, methodOnFalse };
        }

        // As Unity: without a time, playing the state already playing leaves it running.
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (state == stateName)
                {
                    return;
                }
                normalizedTime = 0f;
            }
            state = stateName;
            stateStart = Time.time - normalizedTime * StateLength(stateName);
        }

        public void SetBool(string name, bool value)
        {
            bool old = GetBool(name);
            bools[name] = value;
            string[] methods;
            if (old != value && enabled && gameObject.activeInHierarchy && boolMessages.TryGetValue(name, out methods))
            {
                string method = value ? methods[0] : methods[1];
                if (!string.IsNullOrEmpty(method))
                {
                    gameObject.SendMessage(method);
                }
            }
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = StateLength(state);
            float played = (Time.time - stateStart) * speed;
            return new AnimatorStateInfo(state, speed > 0f ? length / speed : length, length > 0f ? played / length : 0f);
        }

        private float StateLength(string stateName)
        {
            float seconds;
            return stateLengths.TryGetValue(stateName, out seconds) ? seconds : 1f;
        }
    }
}
