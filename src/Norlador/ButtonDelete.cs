/*
 * Shows the delete button only when the newly active object is a NorladorElement. RodElement
 * performs the actual deletion on VirtualButton.Clicked.
 */
using UnityEngine;

namespace Norlador {
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    // BUTTON DELETE
    public class ButtonDelete: VirtualButton {

        protected override void OnNewActiveObject (NorladorObject sender) {
            base.OnNewActiveObject(sender);
            gameObject.SetActive(sender is NorladorElement);
        }

    }
}
