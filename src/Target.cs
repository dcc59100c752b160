/*
 * A world-space marker that sits on a chosen thing, turns toward the in-game camera and spins its
 * sprite. It shows the thing's name and its distance from the player's current entity. Setting
 * Thing to null hides the marker.
 */
using UnityEngine;
using Assets.Code;
using Assets.Code.GameLogic;
using Assets.Code.Generic;

public class Target : MonoBehaviour {

	public static Target Instance;

	[SerializeField]
	private tk2dTextMesh distanceTextMesh;
	[SerializeField]
	private tk2dTextMesh nameTextMesh;
	
	[SerializeField]
	private Transform Sprite;

	[SerializeField]
	private Transform Arrow;
	
	private ActiveThing _thing;
	public ActiveThing Thing {
		get {
			return _thing;
		}
		set {
			if (_thing != value) {
				_thing = value;

				if (value != null) {
					nameTextMesh.text = value.name;

					gameObject.SetActive(true);

					// The x axis is negated because LookAt turns the marker's forward axis toward
					// the camera. Food markers are sized at Scale×1.1 and others at Scale×0.6.
					transform.localScale = new Vector3(-1, 1, 1) * (_thing.Scale * (Thing is Assets.Code.Things.Food ? 1.1f : 0.6f));
				} else {
					gameObject.SetActive(false);					
				}					
			}
		}
	}

	void Awake() {
		Instance = this;	
	}

	// Update is called once per frame
	void Update () {
		if (InGameCamera.Instance != null) {
			transform.LookAt(InGameCamera.Instance.transform);
		}
		if (Thing != null) {
			transform.position = Thing.transform.position;

			Sprite.transform.localEulerAngles += new Vector3(0, 0, 30) * Time.deltaTime;
			if (PlayerController.Instance != null)
				distanceTextMesh.text = (((int) (Vector3.Distance(PlayerController.Instance.CurrentLivingEntity.transform.position, Thing.transform.position)*100f))/100f) + "m";
		}
	}
}
