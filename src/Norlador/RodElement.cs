using UnityEngine;
using System.Collections.Generic;

namespace Norlador {
    // KSZTAŁTOWNIK (NETUTEJSZE NAZWY, WIEM)
    public class RodElement: NorladorElement {
        /// <summary>
        /// Holds only enabled rods, which is what the parts list counts.
        /// </summary>
        public static List<RodElement> rodsInScene = new List<RodElement>();

        protected override void Awake () {
            base.Awake();
        }

        private void OnEnable () {
            if(!rodsInScene.Contains(this)) {
                rodsInScene.Add(this);
            }
        }

        private void OnDisable () {
            if(rodsInScene.Contains(this)) {
                rodsInScene.Remove(this);
            }
        }

        protected override void OnDeleteClicked (VirtualButton sender) {
            base.OnDeleteClicked(sender);
            // jakiś tam response na kliknięcie delete w kształtowniku
            if(!(sender is ButtonDelete)) {
                return;
            }
            // líl huckier ale da rade

            if(NorladorElement.activeObject && NorladorElement.activeObject == this) {
                Kill();
            }
        }

        private void FixedUpdate () {
            // error is cleared every physics step and set again by OnTriggerStay, which runs after
            // FixedUpdate. It stays true only while an overlap with another rod persists.
            error = false;
        }
        private void OnTriggerStay (Collider collider) {
            // czy "Wybrany" kształtownik koliduje z jakimkolwiek innym kształtownikiem - czy nie
            if(collider.gameObject.GetComponent<RodElement>()) {
                error = true;
            }
        }
    }
}
