/*
 * Adds an element of the prefab's type at the currently active object's position and rotation.
 * When an element of the same type already overlaps that spot, it does nothing. Otherwise it
 * revives a matching element from the cementary list, or instantiates the prefab if there is none.
 * It then clears the selection and kills overlapping elements whose types are not ignored.
 * Whenever a new object becomes active, the button measures the distance to a HoverObject facing
 * it and shows itself only if its rod length fits that gap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Norlador {
    // BUTTON ADD — MÓWI SAM ZA SIEBIE DLA KAŻDEJ MOLEKULI (GŁOWICY I KSZTAŁTOWNIKÓW)
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class ButtonAdd: VirtualButton {
        [Tooltip("Prefab obiektu, który ten przycisk ma dodawać")]
        public NorladorElement prefab;
        [Tooltip("Warstwa dla NorladorElement - ułatwia sprawdzanie, czy nie ma już elementów w tym miejscu")]
        public LayerMask elementsLayer;
        [Tooltip("Warstwa dla HoverObject - ułatwia sprawdzanie czy jest miejsce na wstawienie niestandardowego kształtownika")]
        public LayerMask hoverLayer;
        /// <summary>
        /// Elements of these types neither block the add nor get killed by it. The same-type check
        /// runs first, so an ignored type still blocks a duplicate of itself.
        /// </summary>
        [Tooltip("Typu elementów, które mają być ignorowane przy sprawdzaniu obecności (np. głowica przy dodawaniu kształtowników)")]
        public List<NorladorElement.Types> ignoreTypes = new List<NorladorElement.Types>{ NorladorElement.Types.head };

        /// <summary>
        /// Raised one frame and one physics step after an add. HeadElement listens to it to recheck
        /// head overlaps.
        /// </summary>
        public static event System.Action<NorladorElement> SpawnElementEvent;
        /// <summary>
        /// Infinity means no facing HoverObject was found. OnNewActiveObject sets it on each new
        /// selection, and it becomes the Z scale of a spawned rodOther.
        /// </summary>
        private float requestedLength = Mathf.Infinity;

        // spawning moleculi
        // KLIKNIĘCIE W PRZYCISK
        protected override void OnButtonClick () {
            base.OnButtonClick();
            // The spawn position and rotation come from the active object, so nothing can be
            // placed without one.
            if(!NorladorObject.activeObject) {
                Debug.LogError("ButtonAdd: Kliknięto, ale nie ma NorladorObject.activeObject");
                return;
            }
            NorladorElement.Types requestType = prefab.type;

            // sprawdzamy czy pod obecnym obiektem nie ma już jakiegoś obiektu
            List<NorladorElement> norladorInside = new List<NorladorElement>();
            // A 0.01 radius catches only element colliders touching the active object's exact
            // position.
            Collider[] cols = Physics.OverlapSphere(NorladorObject.activeObject.transform.position, 0.01f, elementsLayer);
            foreach(Collider col in cols) {
                NorladorElement element = col.GetComponent<NorladorElement>();
                if(element) {
                    // Returning here leaves the scene untouched, because nothing has been spawned
                    // or killed yet.
                    if(element.type == requestType) {
                        Debug.Log("ButtonAdd: Jest już obiekt(" + element.name + ") typu(" + requestType + ")");
                        return;
                    }
                    else if(!ignoreTypes.Contains(element.type)) {
                        norladorInside.Add(element);
                    }
                }
            }

            // szukamy wybranego obiektu na cmentarzu
            NorladorElement result;
            // Find returns the first matching buried object, or null if there is none.
            NorladorObject buried = NorladorObject.cementary.Find((o) => {
                return o is NorladorElement && ((NorladorElement)o).type == requestType;
            });

            // jeśli jest zespawnowany jakiś wybrany obiekt, to go respawnujemy
            // jeśli nie ma, to instancjujemy
            if(buried) {
                // Respawn removes the object from cementary and reactivates it, so it can't be
                // revived twice.
                buried.Respawn();
                result = (NorladorElement)buried;
            }
            else {
                result = Instantiate(prefab);
            }
            
            if(result.type == NorladorElement.Types.rodOther) {
                // The prefab is 1 unit long along Z, so a gap of 0.75 gives a Z scale of 0.75 and
                // the rod spans exactly to the hover target.
                result.transform.localScale = new Vector3(1,1,requestedLength);
            }

            // ustawiamy nowy obiekt na miejsce starego
            result.transform.position = NorladorObject.activeObject.transform.position;
            result.transform.rotation = NorladorObject.activeObject.transform.rotation;
            
            // The active object's transform has to be read before this call, because UnClickMe
            // clears activeObject.
            NorladorObject.activeObject.UnClickMe();
            norladorInside.ForEach(o => {
                o.Kill();
            });

            FocusFollowing.target = result.transform;

            // Waiting lets listeners that run physics overlap queries see the element at its new
            // position.
            StartCoroutine(DelayedSpawnEvent(result));
        }

        private IEnumerator DelayedSpawnEvent (NorladorElement element) {
            yield return new WaitForEndOfFrame();
            yield return new WaitForFixedUpdate();
            if(SpawnElementEvent != null) {
                SpawnElementEvent(element);
            }
        }

        // CZY PRZYCISK POWINIEN BYĆ NIEWIDZIALNY
        protected override void OnNewActiveObject (NorladorObject sender) {
            base.OnNewActiveObject(sender);

            // Resetting here keeps a missed raycast from reusing the distance of the previous
            // selection.
            requestedLength = Mathf.Infinity;
            HoverObject hover = sender.RaycastForwardHover();
            if(hover) {
                requestedLength = Vector3.Distance(sender.transform.position, hover.transform.position);
                Debug.Log("DISTANCE("+sender.transform.name+") → ("+hover.transform.name+") : "+requestedLength);
            }
            else {
                Debug.Log("DISTANCE("+sender.transform.name+") : "+requestedLength);
            }

            // The distance is compared in thousandths, rounded. For example, 1.2 becomes 1200,
            // which shows the rod1000 button, hides rod1495 and shows rodOther. With no hover,
            // Infinity passes both standard checks but hides rodOther.
            switch(prefab.type) {
                case(NorladorElement.Types.rod1000): {
                    gameObject.SetActive(Mathf.Round(requestedLength * 1000) >= 1000);
                    break;
                }
                case(NorladorElement.Types.rod1495): {
                    gameObject.SetActive(Mathf.Round(requestedLength * 1000) >= 1495);
                    break;
                }
                case(NorladorElement.Types.rodOther): {
                    if(float.IsInfinity(requestedLength) || requestedLength <= 0) {
                        gameObject.SetActive(false);
                    }
                    else if(Mathf.Round(requestedLength * 1000) == 1000 || Mathf.Round(requestedLength * 1000) == 1495) {
                        gameObject.SetActive(false);
                    }
                    else {
                        gameObject.SetActive(true);
                    }
                    break;
                }
            }
        }
    }
}
