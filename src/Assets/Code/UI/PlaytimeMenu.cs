using UnityEngine;

namespace Assets.Code.UI {
	public class PlaytimeMenu : MonoBehaviour {
		// True while the game is played, false while this menu is open.
		public static bool STATE = true;

		void OnEnable() {
			STATE = false;
		}

		void OnDisable() {
			STATE = true;
		}
	}
}
