/*
 * Publishes itself as Instance on waking and holds the entity it controls.
 */
using UnityEngine;

namespace Assets.Code.GameLogic {
	public class PlayerController : MonoBehaviour {
		public static PlayerController Instance;

		public LivingEntity CurrentLivingEntity;

		void Awake() {
			Instance = this;
		}
	}
}
