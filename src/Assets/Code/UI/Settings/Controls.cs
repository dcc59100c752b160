/*
 * Returns the key code at the Setting's enum position, so the array order must match Forward,
 * Backward, Sprint.
 */
using UnityEngine;

namespace Assets.Code.UI.Settings {
	public class Controls : MonoBehaviour {
		public static Controls Instance;

		public enum Setting { Forward, Backward, Sprint }

		private int[] keys = { (int) KeyCode.W, (int) KeyCode.S, (int) KeyCode.LeftShift };

		void Awake() {
			Instance = this;
		}

		public int Get(Setting setting) {
			return keys[(int) setting];
		}
	}
}
