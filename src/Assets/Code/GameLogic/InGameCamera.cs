/*
 * Publishes the most recently woken camera component as the static Instance.
 */
using UnityEngine;

namespace Assets.Code.GameLogic {
	public class InGameCamera : MonoBehaviour {
		public static InGameCamera Instance;

		void Awake() {
			Instance = this;
		}
	}
}
