// Stand-in for the Unity engine's Animator: it plays nothing, it records the triggers and
// parameters that the game sets so that they can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();

        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Steps the animation by deltaTime; with no states there is nothing to evaluate.</summary>
        public void Update(float deltaTime)
        {
        }

        /// <summary>Returns the parameters to their defaults.</summary>
        public void Rebind()
        {
            _triggers.Clear();
            _bools.Clear();
            _floats.Clear();
            _integers.Clear();
        }

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) => _triggers.Add(name);

        public void ResetTrigger(string name) => _triggers.Remove(name);

        /// <summary>True while the trigger is set and not reset.</summary>
        public bool IsTriggerSet(string name) => _triggers.Contains(name);

        public void SetBool(string name, bool value) => _bools[name] = value;

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;

        public void SetFloat(string name, float value) => _floats[name] = value;

        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0f;

        public void SetInteger(string name, int value) => _integers[name] = value;

        public int GetInteger(string name) => _integers.TryGetValue(name, out int value) ? value : 0;
    }
}
