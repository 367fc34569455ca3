/*
 * Sits as a child of an element and makes sure a head exists at its position. When enabled, it
 * waits until the end of the frame. For a rodOther parent it first moves itself to the rod's far
 * end, keeping the head offset fixed despite the parent's Z scale. It then looks for an element of
 * the prefab's type at that spot. If none is found, it revives one from cementary or instantiates
 * the prefab, places it at the checker and makes it the focus target.
 */
using UnityEngine;
using System.Collections;

namespace Norlador {
    public class HeadChecker: MonoBehaviour {
        [Tooltip("Prefab głowicy do dodania jeśli brakuje")]
        public NorladorElement prefab;
        [Tooltip("Warstwa dla NorladorElement - ułatwia szukanie głowic")]
        public LayerMask elementsLayer;

        private void OnEnable () {
            StartCoroutine(DelayedCheck());
        }
        private void OnDisable () {
            // Stops a pending check so a checker disabled within the same frame spawns nothing.
            StopAllCoroutines();
        }

        // nie podoba mi się ale jakoś trzeba czekać żeby oba obiekty istniały
        private IEnumerator DelayedCheck () {
            yield return new WaitForEndOfFrame();
            Check();
        }

        private void Check () {
            // This requires a parent with a NorladorElement component.
            if(transform.parent.GetComponent<NorladorElement>().type == NorladorElement.Types.rodOther) {
                // Dividing by the parent's Z scale keeps the offset at 0.097 after scaling. With
                // scale 0.5, local z is 1 + 0.194 = 1.194, which is 0.597 once scaled, that is 0.5
                // of rod plus 0.097.
                float headLength = 0.097f / transform.parent.localScale.z;
                transform.localPosition = new Vector3(0, 0, 1 + headLength);
            }


            Collider[] cols = Physics.OverlapSphere(transform.position, 0.01f, elementsLayer);
            Debug.Log("HeadChecker(" + name + ") → " + cols.Length);

            foreach(Collider col in cols) {
                NorladorElement element = col.GetComponent<NorladorElement>();
                if(!element) {
                    continue;
                }
                else {
                    // Only the prefab's type counts as found. Rods and other elements at the same
                    // spot are skipped.
                    if(element.type == prefab.type) {
                        Debug.Log("HeadChecker(" + name + ") → Znalazł głowicę(" + element.name + ")");
                        return;
                    }
                }
            }
            CreateHead();
        }

        private void CreateHead () {
            Debug.Log("HeadChecker(" + name + ") → Nie znalazł głowicy");

            // szukamy jakiejś głowicy w smentarzu
            NorladorElement element;
            // A buried head is reused before a new one is instantiated, so killed heads are
            // recycled.
            NorladorObject buried = NorladorObject.cementary.Find((o) => {
                return o is NorladorElement && ((NorladorElement)o).type == prefab.type;
            });

            // jest głowica na cmentarzu, więc ją respawnujemy
            // jeśli nie ma głowicy na cmentarzu, to instancjujemy
            if(buried) {
                buried.Respawn();
                element = (NorladorElement)buried;
            }
            else {
                element = Instantiate(prefab);
            }
            Debug.Log("HeadChecker(" + name + ") → Position: " + transform.position);
            element.transform.position = transform.position;
            element.transform.rotation = transform.rotation;

            FocusFollowing.target = element.transform;
        }

        private void OnDrawGizmosSelected () {
            Gizmos.color = Color.magenta;
            // The sphere radius matches the 0.097 offset used in Check.
            Gizmos.DrawWireSphere(transform.position, 0.097f);
        }
    }
}
