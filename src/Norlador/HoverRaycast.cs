using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Norlador {
    /// <summary>
    /// Fires UnClick while Fire1 is held over neither a masked UI element nor a masked 3D collider,
    /// so every NorladorObject drops its selection.
    /// </summary>
    public class HoverRaycast: MonoBehaviour {
        public static event System.Action UnClick;
        [Tooltip("Warstwy które ma sprawedzać RayCast")]
        public LayerMask raycastLayers;
        private List<RaycastResult> resultsUI = new List<RaycastResult>();
        private List<RaycastResult> resultsMaskedUI = new List<RaycastResult>();

        // CZYSZCZENIE USTAWIONEJ AKTYWNEJ MOLEKULI
        private void Update () {
            // Short-circuit order: the UI test runs first, and the physics ray is cast only if no
            // masked UI was hit.
            if(Input.GetButton("Fire1") && !RaycastUI() && !RaycastHover() && UnClick != null) {
                UnClick();
            }
        }

        // CZY INPUT MYSZY ZACHODZI TAKŻE NA HOVER
        private bool RaycastHover () {
            RaycastHit hit;
            return Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, raycastLayers);
        }

        // CZY INPUT MYSZY ZACHODZI NA UI
        private bool RaycastUI () {
            resultsUI.Clear();
            resultsMaskedUI.Clear();

            PointerEventData pointerData = new PointerEventData(EventSystem.current);
            pointerData.position = Input.mousePosition;
            EventSystem.current.RaycastAll(pointerData, resultsUI);

            if(resultsUI.Count > 0) {
                foreach(RaycastResult result in resultsUI) {
                    // A UI hit is kept only when its layer is in raycastLayers; UI on other layers
                    // does not block the deselect.
                    bool objectInMask = (raycastLayers.value & (1 << result.gameObject.layer)) > 0;
                    if(objectInMask) {
                        resultsMaskedUI.Add(result);
                    }
                }
            }
            return resultsMaskedUI.Count > 0;
        }
    }
}
