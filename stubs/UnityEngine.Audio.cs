// Stand-in for Unity's audio mixer (namespace UnityEngine.Audio): the levels, in dB, of the
// parameters that the mixer exposes.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> levels = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            if (!levels.ContainsKey(name)) { return false; }
            levels[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return levels.TryGetValue(name, out value);
        }
    }
}
