/*
 * Runs an action after a delay as a coroutine on one shared host component; if none has woken yet,
 * a new GameObject gets one, whose Awake sets Instance before it is used.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Code.Generic {
	public class RunOnUnity : MonoBehaviour {
		private static RunOnUnity Instance;

		void Awake() {
			Instance = this;
		}

		public static void RunDelayed(float seconds, System.Action action) {
			if (Instance == null)
				new GameObject("RunOnUnity").AddComponent<RunOnUnity>();
			Instance.StartCoroutine(Delayed(seconds, action));
		}

		static IEnumerator Delayed(float seconds, System.Action action) {
			yield return new WaitForSeconds(seconds);
			action();
		}
	}
}
