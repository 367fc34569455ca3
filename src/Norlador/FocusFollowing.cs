using UnityEngine;

namespace Norlador {
    // KAMERA PODĄŻA ZA OSTATNIO DODANYM ELEMENTEM
    public class FocusFollowing: MonoBehaviour {
        /// <summary>
        /// Set by ButtonAdd, HeadChecker and HeadElement to the element just placed; this transform
        /// (the camera pivot) moves toward it each frame.
        /// </summary>
        public static Transform target;

        [Tooltip("Szybkość podążania za celem")]
        public float speed = 5f;

        private void Update () {
            if(target) {
                transform.position = Vector3.Lerp(transform.position, target.position, Time.deltaTime * speed);
            }
        }
    }
}
