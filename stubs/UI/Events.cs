// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): only what the game calls.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>Listeners added at run time are not copied by Instantiate (as in Unity).</summary>
    [System.Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) _listeners.Add(call); }

        /// <summary>Calls every listener in the order added (a copy, so listeners may change the list).</summary>
        public void Invoke()
        {
            foreach (UnityAction a in _listeners.ToArray()) a();
        }
    }
}
