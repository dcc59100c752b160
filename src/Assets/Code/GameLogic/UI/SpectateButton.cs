/*
 * Each click flips the static spectating flag; turning it on activates SpectateController's
 * GameObject.
 */
using UnityEngine;

namespace Assets.Code.GameLogic.UI {
	public class SpectateButton : MonoBehaviour {
		public static bool IsSpectating;

		public void OnClick() {
			IsSpectating = !IsSpectating;
			if (IsSpectating)
				SpectateController.Instance.gameObject.SetActive(true);
		}
	}
}
