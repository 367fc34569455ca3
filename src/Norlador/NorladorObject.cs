/*
 * The base for selectable scene objects. It shares one static activeObject, selection and kill
 * events, and the cementary list of killed objects. Clicking an object that is not under the UI
 * toggles its selection, deselects the previous one and raises NewActiveObjectEvent.
 * HoverRaycast.UnClick deselects every object. Kill deactivates an object and adds it to
 * cementary; ButtonAdd and HeadChecker later reuse it through Respawn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Norlador {

    // WSZYSTKIE GŁOWICE ORAZ KSZTAŁTOWNIKI
    public class NorladorObject: MonoBehaviour {
        /// <summary>
        /// Only one object is active at a time. It is set in OnMouseUpAsButton and cleared by
        /// UnClickMe.
        /// </summary>
        public static NorladorObject activeObject;
        public static event System.Action<NorladorObject> NewActiveObjectEvent;
        public static event System.Action<NorladorObject> ObjectKilledEvent;
        // obiekty "pochowane jako zbędne"
        public static List<NorladorObject> cementary = new List<NorladorObject>();


        protected bool mouseOver;
        [HideInInspector]
        public bool clicked;

        protected virtual void Awake () {
            // Subscribing in Awake and unsubscribing in OnDestroy means killed, inactive objects
            // still receive UnClick.
            HoverRaycast.UnClick += UnClickMe;
        }

        public void UnClickMe () {
            clicked = false;
            if(activeObject == this) {
                activeObject = null;
            }
        }

        // PRZYPINA MYSZ DO OBIEKTU
        // TUTAJ SPRAWDZANIE GDZIE JEST MYSZ
        public void OnMouseEnter () {
            // When the pointer is over UI, the hover flag is left unchanged, so objects behind
            // buttons don't light up.
            if(EventSystem.current.IsPointerOverGameObject()) {
                return;
            }
            mouseOver = true;
        }
        public void OnMouseOver () {
            if(EventSystem.current.IsPointerOverGameObject()) {
                return;
            }
            mouseOver = true;
        }
        public void OnMouseExit () {
            mouseOver = false;
        }

        // KLIKNIĘCIE W MOLEKULĘ — MASKOWANIE/PHANTOM ORAZ USTAWIENIE JAKO OBECNIE MODYFIKOWANEGO OBIEKTU
        protected virtual void OnMouseUpAsButton () {
            if(EventSystem.current.IsPointerOverGameObject()) {
                return;
            }
            clicked = !clicked;
            if(clicked) {
                if(activeObject) {
                    // The previous object is deselected first, so only one object stays clicked.
                    activeObject.UnClickMe();
                }
                activeObject = this;
                if(NewActiveObjectEvent != null) {
                    NewActiveObjectEvent(this);
                }
            }
            else {
                UnClickMe();
            }
        }

        protected virtual void Update () {}

        // SPRZĄTANIE — WYZEROWANIE OBECNIE MODYFIKOWANEGO OBIEKTU ITP
        protected virtual void OnDestroy () {
            HoverRaycast.UnClick -= UnClickMe;
            UnClickMe();
        }

        public void Kill () {
            UnClickMe();
            cementary.Add(this);
            // The object is deactivated before the event fires. Listeners' physics queries then no
            // longer find its colliders, and its own OnDisable has already run.
            gameObject.SetActive(false);
            if(ObjectKilledEvent != null) {
                ObjectKilledEvent(this);
            }
        }
        public void Respawn () {
            // This undoes Kill. The object's enable handlers re-register it in the scene lists.
            cementary.Remove(this);
            gameObject.SetActive(true);
        }

        public HoverObject RaycastForwardHover () {
            HoverObject result = null;
            RaycastHit hit;
            // The ray only hits the Hover layer. A hit counts only when the hover's forward points
            // back at this object, that is, when the dot product is about -1.
            if(Physics.Raycast(transform.position + transform.forward * 0.01f, transform.forward, out hit, Mathf.Infinity, LayerMask.GetMask("Hover"))
            && Mathf.Approximately(Vector3.Dot(transform.forward, hit.transform.forward), -1)) {
                result = hit.transform.GetComponent<HoverObject>();
            }
            return result;
        }
    }
}
