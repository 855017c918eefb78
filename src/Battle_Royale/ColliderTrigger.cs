/*
 * Forwards Unity's trigger callbacks as standard EventHandler events that carry the other
 * collider. Other objects can then listen to a collider they don't own.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Event arguments holding one read-only value, set when constructed.
    /// </summary>
    public class EventArgsGeneric<T> : EventArgs
    {
        public EventArgsGeneric(T someObject)
        {
            SomeObject = someObject;
        }

        public T SomeObject { get; }
    }

    /// <summary>
    /// Passes its object's trigger messages on as events.
    /// </summary>
    public class ColliderTrigger : MonoBehaviour
    {
        public event EventHandler<EventArgsGeneric<Collider>> TriggerEnter;
        public event EventHandler<EventArgsGeneric<Collider>> TriggerExit;

        private void OnTriggerEnter(Collider other)
        {
            // Raised only when something has subscribed, with this component as sender.
            if (TriggerEnter != null)
                TriggerEnter(this, new EventArgsGeneric<Collider>(other));
        }

        private void OnTriggerExit(Collider other)
        {
            if (TriggerExit != null)
                TriggerExit(this, new EventArgsGeneric<Collider>(other));
        }
    }
}
