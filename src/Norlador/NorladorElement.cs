/*
 * The base for heads and rods. It holds the element type and an error flag that subclasses set.
 * Each frame it shows the outline while the element is selected or in error. It subscribes to
 * every VirtualButton click, leaving subclasses to filter by sender.
 */
using UnityEngine;

namespace Norlador {
    // GŁOWICE ORAZ KSZTAŁTOWNIKI
    public class NorladorElement: NorladorObject {

        [Tooltip("Jaki typ elementu to jest")]
        public Types type;

        protected cakeslice.Outline outline;

        public enum Types {
            none = 0,
            rod1000 = 1,
            rod1495 = 2,
            rodOther = 5,
            head = 7
        }
        /// <summary>
        /// Set by subclasses, such as HeadElement on overlap and RodElement on trigger contact, and
        /// read in Update.
        /// </summary>
        protected bool error;

        protected override void Awake () {
            base.Awake();

            outline = GetComponent<cakeslice.Outline>();
            // Each element hears every button's click. Overrides decide by the sender's type.
            VirtualButton.Clicked += OnDeleteClicked;
        }


        protected virtual void OnDeleteClicked (VirtualButton sender) {}

        protected override void OnDestroy () {
            base.OnDestroy();
            VirtualButton.Clicked -= OnDeleteClicked;
        }

        // WYLĄCZNIE GŁOWICY Z SCENY
        protected override void OnMouseUpAsButton () {
            base.OnMouseUpAsButton();
            if(type == Types.head) {
                // The base call has just toggled the head on and made it active. Clearing it again
                // means a head can't stay selected.
                UnClickMe();
            }
        }

        protected override void Update () {
            base.Update();

            if(outline) {
                outline.enabled = clicked || error;
                if(error) {
                    outline.color = 2;
                }
                // Clicked is checked last, so its colour wins when both flags are set.
                if(clicked) {
                    outline.color = 0;
                }
            }
        }
    }
}
