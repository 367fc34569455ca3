/*
 * The base for in-world UI buttons. It connects the Unity Button's click to OnButtonClick, which
 * raises the static Clicked event with the button as sender. It also listens for new selections so
 * subclasses can show or hide themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norlador {
    [RequireComponent(typeof(Button))]
    public class VirtualButton: MonoBehaviour {
        private Button button;
        public static event System.Action<VirtualButton> Clicked;

        protected virtual void Awake () {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnButtonClick);

            // Subscribing in Awake, not OnEnable, lets a button that hid itself still receive the
            // event and reactivate.
            NorladorObject.NewActiveObjectEvent += OnNewActiveObject;
        }


        protected virtual void OnButtonClick () {
            if(Clicked != null) {
                Clicked(this);
            }
        }
        protected virtual void OnNewActiveObject (NorladorObject sender) {}

        private void OnDestroy () {
            // Unsubscribing keeps the static event from calling a destroyed button.
            NorladorObject.NewActiveObjectEvent -= OnNewActiveObject;
        }

        // ROBIĘ CZĘŚĆ ROZGRYWANIA EVENTÓW NA DOWOLNY BUTTON (I NA RAZIE NA KLIKNIĘCIE)
        // VIRTUALBUTTON

    }
}
