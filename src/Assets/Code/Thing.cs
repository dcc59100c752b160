/*
 * Registers each scene object with the shared map on Awake and unregisters it on removal or
 * destruction. The GameObject itself is destroyed only when not running as a network client.
 */
using UnityEngine;
using System.Collections;
using Assets.Code.Generic;
using Assets.Code.Maps;

namespace Assets.Code {
	public class Thing : MonoBehaviour {
		public bool IsSuperStatic = false;

		public int ID = -1;

		public void Remove() {
			if (ID != -1)
				Map.Instance.Remove (this);
			if (CustomNetworkManager.IsClient)
				return;
			if (gameObject != null) {
					Destroy(gameObject);
			}
		}

		protected virtual void Awake() {
			if (GetType() == typeof(Thing))
				Map.Instance.StartCoroutine(ActivateAfter(gameObject, 0.1f));	
			Map.Instance.Add (this);
		}

		IEnumerator ActivateAfter(GameObject o, float time) {
			yield return new WaitForSeconds(time);
			if (o != null)
				o.SetActive(true);
		}

		protected virtual void OnDestroy() {
			if (Application.isPlaying)
				Remove ();
		}
	}
}
