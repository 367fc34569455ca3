/*
 * A head element that keeps the static headsInScene list in step with its enabled state, so killed
 * heads drop out of it. Every enabled head hears every kill. When a rod is killed, a head with no
 * rod within checkRadius kills itself unless it is the last head. After any kill, and after each
 * ButtonAdd spawn, a head sets its error flag while another head overlaps it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Norlador {
    public class HeadElement: NorladorElement {
        public static List<HeadElement> headsInScene = new List<HeadElement>();

        [Tooltip("Warstwa dla NorladorElement - ułatwia sprawdzenie, czy do głowicy są dołączone elementy")]
        public LayerMask elementsLayer;
        private float checkRadius = 0.1f;

        protected override void Awake () {
            base.Awake();
            // This runs after base.Awake and overrides whatever type was set in the inspector.
            type = Types.head;
        }

        private void OnEnable () {
            if(!headsInScene.Contains(this)) {
                headsInScene.Add(this);
            }

            // A head that kills itself is deactivated before the kill event fires, so OnDisable
            // has already unsubscribed it from its own event.
            ObjectKilledEvent += OnObjectKilled;
            ButtonAdd.SpawnElementEvent += OnSpawnElement;
        }

        private void OnDisable () {
            if(headsInScene.Contains(this)) {
                headsInScene.Remove(this);
            }
            ObjectKilledEvent -= OnObjectKilled;
            ButtonAdd.SpawnElementEvent -= OnSpawnElement;
        }

        // jeśli ktoś usunie dowolny obiekt, to ta głowica go sprawdzi czy nie wymaga wyeliminowania
        private void OnObjectKilled (NorladorObject obj) {
            if(obj is RodElement) {
                CheckUseless();
            }
            CheckOtherHeadCollisions();
        }

        private void CheckUseless () {
            // The head is kept if any rod collider lies within checkRadius, or if it is the only
            // head in the list.
            if(Physics.OverlapSphere(transform.position, checkRadius, elementsLayer)
                .Where(o => o.GetComponent<RodElement>()).Count() <= 0
                && headsInScene.Count > 1) {
                Kill();
                // Kill has already run OnDisable, so headsInScene no longer contains this head
                // when the count is checked.
                CheckDeficit();
            }
        }

        private void CheckDeficit () {
            if(headsInScene.Count <= 0) {
                // Respawn reactivates this head and puts it back in headsInScene before it is
                // moved to the origin and focused.
                Respawn();
                transform.position = new Vector3(0, 0, 0);
                transform.rotation = Quaternion.identity;
                FocusFollowing.target = transform;
            }
        }

        protected override void OnDeleteClicked (VirtualButton sender) {
            base.OnDeleteClicked(sender);
        }


        private void OnSpawnElement (NorladorElement element) {
            CheckOtherHeadCollisions();
        }

        // sprawdzanie kolizji z innymi głowicami
        private void CheckOtherHeadCollisions () {
            // The count includes this head's own collider, so more than 1 means another head
            // overlaps.
            int count = Physics.OverlapSphere(transform.position, checkRadius, elementsLayer)
                .Where(o => o.GetComponent<HeadElement>()).Count();
            // NorladorElement.Update turns this flag into an outline.
            error = count > 1;
        }

        // RYSOWANIE ABSOŁUTNIE ZBĘDNE
        // NIE JESTEM PEWIEN CZY NIE BĘDZIE POTRZEBNE ALE
        // OK SĄ CZASEM
        private void OnDrawGizmos () {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position, checkRadius);
        }
    }
}
