/*
 * Publishes the overlay component as Instance when it wakes; the last woken wins.
 */
using UnityEngine;

namespace Assets.Code.GameLogic.UI {
	// The spectator overlay.
	public class MySpectator : MonoBehaviour {
		public static MySpectator Instance;

		void Awake() {
			Instance = this;
		}
	}
}
