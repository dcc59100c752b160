using UnityEngine;
using Assets.Code.Generic;

namespace Assets.Code.GameLogic {
	public class LivingEntity : ActiveThing {
		public event System.Action OnDeath;

		public bool Dead;

		public void Die() {
			if (Dead)
				return;
			Dead = true;
			if (OnDeath != null)
				OnDeath();
		}

		// The first way clear of vision blockers within length: back, back-up, the sides, else up.
		public Vector3 ObstacleRays(float length) {
			Vector3 back = transform.forward * -1;
			Vector3[] directions = { back, (back + Vector3.up).normalized, transform.right, transform.right * -1 };
			foreach (Vector3 direction in directions) {
				if (!Physics.Raycast(transform.position, direction, out _, length, AutoSerializedAsset<GameConfig>.Asset.BlockVisionLayerMask))
					return direction;
			}
			return Vector3.up;
		}
	}
}
