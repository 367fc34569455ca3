/*
 * A target shape that starts invisible. It fades its material alpha up to the alpha it was
 * authored with while hovered or selected, and back to zero otherwise. Elements find it with
 * RaycastForwardHover.
 */
using UnityEngine;

namespace Norlador {
    // HOVER OBJECT MOGĄ BYĆ PRZEZROCZYSTE ORAZ PODŚWIETLONE KURSOREM MYSZY I AKTYWNĄ MOLEKULĄ
    // PRZEZROCZYSTOŚĆ
    public class HoverObject: NorladorObject {
        private Renderer renderer;
        private Color color;
        private float baseAlpha = 0.5f;

        [Tooltip("Szybkość znikania/pojawiania")]
        public float fadeSpeed = 10f;

        protected override void Awake () {
            base.Awake();

            renderer = GetComponent<Renderer>();
            // Reading renderer.material gives this object its own material instance, so fading one
            // hover does not affect others.
            color = renderer.material.color;

            // The authored alpha replaces the 0.5 default and becomes the fade-in ceiling.
            baseAlpha = color.a;
            color.a = 0f;
            renderer.material.color = color;
        }

        protected override void Update () {
            base.Update();

            if(mouseOver || clicked) {
                if(color.a < baseAlpha) {
                    // With fadeSpeed 10, fading in to a baseAlpha of 0.5 takes about 0.05 s.
                    color.a += Time.deltaTime * fadeSpeed;
                }
                if(color.a > baseAlpha) {
                    // A frame step can overshoot, so alpha is clamped back to the ceiling.
                    color.a = baseAlpha;
                }
            }
            else {
                if(color.a > 0f) {
                    color.a -= Time.deltaTime * fadeSpeed;
                }
                if(color.a < 0f) {
                    // The same clamp applies at zero when fading out.
                    color.a = 0f;
                }
            }
            renderer.material.color = color;
        }

        private void OnDrawGizmosSelected () {
            // In the editor, a line is drawn to any hover that faces this one along its forward
            // axis.
            HoverObject hover = RaycastForwardHover();
            if(hover) {
                // HACKYYYY, ale chyba musi tak zostać
                Gizmos.color = Color.black;
                Gizmos.DrawLine(transform.position, hover.transform.position);
            }
        }
    }
}
