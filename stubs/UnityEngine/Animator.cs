// Stand-in for the Unity engine's Animator: it plays nothing, it records the triggers and bools
// that the game sets; a trigger can be read back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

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
        }

        public void SetTrigger(string name) => _triggers.Add(name);

        public void ResetTrigger(string name) => _triggers.Remove(name);

        /// <summary>True while the trigger is set and not reset.</summary>
        public bool IsTriggerSet(string name) => _triggers.Contains(name);

        public void SetBool(string name, bool value) => _bools[name] = value;
    }
}
