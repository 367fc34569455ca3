/*
 * Turns a 2D direction into an angle in degrees and applies it every frame as a Z rotation, even
 * in edit mode.
 */
using UnityEngine;
using Lean.Touch;

namespace Lean.Touch {
	[ExecuteInEditMode]
	[HelpURL("http://docs.example/Documentation/LeanTouch#LeanCanvasArrow")]
	public class LeanCanvasArrow : MonoBehaviour {
		[Tooltip("The current angle")]
		public float Angle;

		public void RotateToDelta(Vector2 delta) {
			// Atan2(x, y) measures clockwise from the up axis: delta (1, 0) gives 90, which Update
			// applies as -90 about Z.
			Angle = Mathf.Atan2(delta.x, delta.y) * Mathf.Rad2Deg;
		}

		protected virtual void Update() {
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, -Angle);
		}
	}
}
