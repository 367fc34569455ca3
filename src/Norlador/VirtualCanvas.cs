/*
 * Keeps a world-space canvas on the active object. It turns the canvas to face the camera and
 * scales it with distance, so it keeps about the same size on screen. The canvas is hidden
 * whenever nothing is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Norlador {
    // VIRTUALNA KANWA UI ZAWSZE SKIEROWANA W KAMERĘ
    public class VirtualCanvas: MonoBehaviour {
        [Tooltip("Współczynnik skali w stosunku do odległości kamery od obiektu")]
        public float scaleFactor = 0.0003f;
        private Canvas canvas;


        private void Awake () {
            canvas = GetComponent<Canvas>();
        }

        private void Update () {
            // A Unity object converts to false when it is null, so no selection disables the
            // canvas.
            canvas.enabled = NorladorObject.activeObject;
            if(!canvas.enabled) {
                return;
            }

            Vector3 targ = Camera.main.transform.forward;
            // Using the camera's own forward keeps the canvas plane parallel to the view.
            transform.rotation = Quaternion.LookRotation(targ);
            transform.position = NorladorObject.activeObject.transform.position;

            float orbitalDistance = Vector3.Distance(canvas.worldCamera.transform.position, transform.position);
            // At a distance of 10, the scale is 10 × 0.0003 = 0.003. Doubling the distance doubles
            // the scale.
            transform.localScale = Vector3.one * orbitalDistance * scaleFactor;
        }
    }
}
