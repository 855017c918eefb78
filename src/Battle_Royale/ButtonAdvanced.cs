/*
 * Turns pointer-down and click events on its UI object into OnDown and OnClick events that pass
 * the button itself. Both events start with an empty handler, so they can be raised without a null
 * check.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    public class ButtonAdvanced : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        public event Action<ButtonAdvanced> OnDown = btn => { };
        public event Action<ButtonAdvanced> OnClick = btn => { };

        public void OnPointerDown(PointerEventData eventData)
        {
            OnDown(this);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick(this);
        }
    }
}
