using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    /// <summary>
    /// Virtual stick: the drag's offset from the stick's centre, over the radius, up to length 1,
    /// reported once a frame while the stick is shown.
    /// </summary>
    public class UIStick : BaseUI, IDragHandler, IEndDragHandler
    {
        [SerializeField] private float radius = 100f;

        public event EventHandler StickChanged;

        public Vector2 Input { get; private set; }

        public void OnDrag(PointerEventData eventData)
        {
            SetInput((eventData.position - (Vector2)transform.position) / radius);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            SetInput(Vector2.zero);
        }

        private void SetInput(Vector2 val)
        {
            Input = Vector2.ClampMagnitude(val, 1f);
        }

        private void Update()
        {
            if (StickChanged != null)
                StickChanged(this, EventArgs.Empty);
        }
    }
}
