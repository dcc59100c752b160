/*
 * A spectator camera that either flies freely under mouse and key input or follows a chosen living
 * entity. In follow mode, damped springs smooth the look point, camera position, focus distance
 * and field of view, and these drive a depth-of-field effect. Left click picks a random visible
 * entity near the camera and right click releases it. When the followed entity dies, another is
 * picked after three seconds. Most motion uses unscaled delta time, so slowing the time scale does
 * not slow the camera, and the component removes itself once spectating ends.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using DigitalSalmon;
using Assets.Code;
using Assets.Code.UI;
using Assets.Code.UI.Settings;
using Assets.Code.Generic;
using Assets.Code.GameLogic.UI;
using Assets.Code.GameLogic;
using Assets.Code.Maps;

public class SpectateController : MonoBehaviour {

	/// <summary>
	/// Accumulated desired orientation; the real rotation only eases toward it each frame.
	/// </summary>
	private Quaternion targetRotation = Quaternion.identity;

	/// <summary>
	/// Where the camera is heading. In follow mode it is rewritten every frame by the position
	/// spring.
	/// </summary>
	private Vector3 targetPosition;

	/// <summary>
	/// Free-flight units per second, tripled while sprint is held for forward and strafe.
	/// </summary>
	private float speed = 5;
	private float FOV;

	/// <summary>
	/// _lookMotionParams smooths the look point and focus distance; _moveMotionParams smooths
	/// position and field of view.
	/// </summary>
	private HarmonicMotion.DampenedSpringMotionParams _lookMotionParams;
	private HarmonicMotion.DampenedSpringMotionParams _moveMotionParams;

	public bool SmoothPosition = true;

	/// <summary>
	/// Smoothed point the camera looks at, trailing the followed entity.
	/// </summary>
	private Vector3 _followingPosition;
	private Vector3 _followingVelocity;
	private Vector3 _myVelocity;

	private float _focalDistance;
	private float _focalVelocity;

	private float _fov;
	private float _fovVelocity;

	private LivingEntity _spectatingEntity;
	public LivingEntity SpectatingEntity {
		get {
			return _spectatingEntity;
		}
		set {
			// The old OnDeath handler is unhooked before the new one is added, so only the current
			// target can trigger a re-pick. The equality check keeps the handler from being added
			// twice.
			if (_spectatingEntity != value) {
				if (_spectatingEntity != null)
					_spectatingEntity.OnDeath -= DelayedReset;
				this._spectatingEntity = value;
				if (_spectatingEntity != null) {
					_spectatingEntity.OnDeath += DelayedReset;
					// The look point restarts at the new entity so the spring does not sweep
					// across from the previous target.
					_followingPosition = _spectatingEntity.transform.position;
					_followingVelocity = Vector3.zero;
				}
			}
		}
	}

	private static SpectateController _instance;
	public static SpectateController Instance {
		get {
			if (_instance == null) {
				// Created lazily on the in-game camera if something asks before one exists.
				_instance = InGameCamera.Instance.gameObject.AddComponent<SpectateController>();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	void Awake() {
		SpectateController.Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		targetRotation = transform.rotation;
		targetPosition = transform.position;

		// Clearing the focal transform lets the focalLength set in Update control focus.
		GetComponent<DepthOfField>().focalTransform = null;
		FOV = 60;

		_lookMotionParams = HarmonicMotion.CalcDampedSpringMotionParams(0.2f, 20.0f);
		_moveMotionParams = HarmonicMotion.CalcDampedSpringMotionParams(0.75f, 3.0f);
	}

	void OnEnable() {
		if (MySpectator.Instance)
			MySpectator.Instance.gameObject.SetActive(true);
	}
	
	void OnDisable() {
		if (MySpectator.Instance)
			MySpectator.Instance.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		// Does nothing while the playtime menu state is off.
		if (!PlaytimeMenu.STATE)
			return;
		Camera camera = GetComponent<Camera>();
		if (Input.GetMouseButtonDown(1)) {
			SpectatingEntity = null;
			camera.GetComponent<DepthOfField>().aperture = 5;
		}
		if (Input.GetMouseButtonDown(0)) {
			FindNewSpectatingEntity();
		}

		RaycastHit hit;
		Quaternion mouseDirection = Quaternion.identity;
		// Mouse look only in free mode; while following, this stays identity.
		if (SpectatingEntity == null) {
			mouseDirection = Quaternion.Euler (new Vector3 (-Input.GetAxis ("Mouse Y"), Input.GetAxis ("Mouse X")));
		}

		Quaternion initialRotation = transform.rotation;
		targetRotation *= mouseDirection;

		// Captured with roll removed, before follow mode overwrites targetRotation; the later Lerp
		// pulls toward this roll-free orientation.
		Vector3 euler = targetRotation.eulerAngles;
		euler.z = 0;

		if (SpectatingEntity != null) {
			// Aims 0.2 s ahead along the entity's velocity, e.g. 2 units ahead at 10 units/s.
			HarmonicMotion.Calculate(ref _followingPosition, ref _followingVelocity, SpectatingEntity.transform.position + SpectatingEntity.rigidbody.velocity * 0.2f, _lookMotionParams);

			Vector3 delta = _followingPosition - transform.position;

			targetRotation = Quaternion.LookRotation (_followingPosition - transform.position, Vector3.MoveTowards(transform.up, Vector3.up, Time.deltaTime * 30));

			// Standoff of 2 + 2×Scale back from the look point toward the camera, e.g. Scale 1.5
			// gives 5 units.
			Vector3 maxLookPosition = _followingPosition - delta.normalized * (2.0f + 1.0f * SpectatingEntity.Scale * 2.0f);

			HarmonicMotion.Calculate(ref targetPosition, ref _myVelocity, maxLookPosition, _moveMotionParams);
			
			HarmonicMotion.Calculate(ref _focalDistance, ref _focalVelocity, delta.magnitude, _lookMotionParams);
			
			// Target FOV is 40 + 3×distance, clamped to 50–90: distance 5 gives 55, distance 20
			// gives 90.
			HarmonicMotion.Calculate(ref _fov, ref _fovVelocity, Mathf.Clamp(40.0f+delta.magnitude * 3, 50, 90), _moveMotionParams);

			FOV = _fov;

			// Smaller entities get a wider aperture: Scale 0.25 gives 15, Scale 1 gives 7.5 and
			// Scale 4 gives 3, plus the map's extra.
			camera.GetComponent<DepthOfField> ().aperture = 15 / Mathf.Clamp(SpectatingEntity.Scale*2, 1, 5) + Map.Instance.AdditionalAperture;

			camera.GetComponent<DepthOfField>().focalLength = _focalDistance;
			
			// If a vision-blocking layer is hit within 80% of the way to the look point, the
			// spring velocity is zeroed and the camera jumps to the entity's ObstacleRays result
			// at the same standoff length.
			if (Physics.Raycast(transform.position, delta, out hit, delta.magnitude * 0.8f, AutoSerializedAsset<GameConfig>.Asset.BlockVisionLayerMask)) {
				Vector3 offset = delta.normalized * (2.0f + 1.0f * SpectatingEntity.Scale * 2.0f);
				float length = offset.magnitude;
				_myVelocity = Vector3.zero;
				transform.position = targetPosition = SpectatingEntity.transform.position + SpectatingEntity.ObstacleRays(length) * length;
			}
		}

		targetRotation = Quaternion.Lerp(targetRotation, Quaternion.Euler(euler), Time.unscaledDeltaTime);

		// Real rotation eases from its frame-start value toward the target at three times unscaled
		// delta.
		transform.rotation = Quaternion.Lerp (initialRotation, targetRotation, Time.unscaledDeltaTime * 3);

		// Forward and backward keys come from the controls settings while A and D are fixed.
		// Backward ignores sprint.
		if (Input.GetKey((KeyCode)Controls.Instance.Get(Controls.Setting.Forward))) {
			targetPosition += transform.forward * Time.unscaledDeltaTime * (Input.GetKey((KeyCode)Controls.Instance.Get(Controls.Setting.Sprint)) ? 3 : 1) * speed;
		}
		if (Input.GetKey(KeyCode.A)) {
			targetPosition += transform.right * Time.unscaledDeltaTime * (Input.GetKey((KeyCode)Controls.Instance.Get(Controls.Setting.Sprint)) ? 3 : 1) * -speed;
		}
		if (Input.GetKey(KeyCode.D)) {
			targetPosition += transform.right * Time.unscaledDeltaTime * (Input.GetKey((KeyCode)Controls.Instance.Get(Controls.Setting.Sprint)) ? 3 : 1) * speed;
		}
		if (Input.GetKey((KeyCode)Controls.Instance.Get(Controls.Setting.Backward))) {
			targetPosition += transform.forward * -1 * Time.unscaledDeltaTime * speed;
		}

		if (Input.GetKey(KeyCode.F1)) {
			if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
				// F1 with plus lowers the time scale by 0.15 and minus raises it, clamped to
				// 0.05–1, e.g. 1 becomes 0.85.
				Time.timeScale = Mathf.Clamp(Time.timeScale - 0.15f, 0.05f, 1);
			}
		}

		if (Input.GetKey(KeyCode.F1)) {
			if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
				Time.timeScale = Mathf.Clamp(Time.timeScale + 0.15f, 0.05f, 1);
			}
		}

		if (Input.GetKey(KeyCode.F2)) {
			if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
				// In follow mode, the manual focus and aperture nudges are overwritten on the next
				// frame.
				GetComponent<DepthOfField>().focalLength += 0.5f;
			}
		}

		if (Input.GetKey(KeyCode.F2)) {
			if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
				GetComponent<DepthOfField>().focalLength -= 0.5f;
			}
		}

		if (Input.GetKey(KeyCode.F3)) {
			if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
				GetComponent<DepthOfField>().aperture += 0.5f;
			}
		}
		if (Input.GetKey(KeyCode.F3)) {
			if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
				GetComponent<DepthOfField>().aperture -= 0.5f;
			}
		}

		FOV += Input.mouseScrollDelta.y;
		// Scroll adjusts FOV within 25–125, and the camera eases toward it at three times unscaled
		// delta.
		FOV = Mathf.Clamp(FOV, 25, 125);

		camera.fieldOfView = Mathf.Lerp (camera.fieldOfView, FOV, Time.unscaledDeltaTime * 3);

		{
			Vector3 start = transform.position;
			Vector3 dir = targetPosition - transform.position;
			if (Physics.Raycast(start, dir, out hit, (targetPosition - transform.position).magnitude, 256)) {
				// Movement is stopped 0.3 units off any surface on mask 256 between the camera and
				// its target.
				targetPosition = hit.point + hit.normal * 0.3f;
			}
		}

		if (SpectatingEntity) {
			// Following snaps to the spring output. Free mode lerps, or snaps when SmoothPosition
			// is off.
			transform.position = targetPosition;
		} else {
			transform.position = Vector3.Lerp(transform.position, targetPosition, SmoothPosition ? Time.unscaledDeltaTime : 1);
		}

		if (!SpectateButton.IsSpectating) {
			// Clearing the entity unhooks OnDeath before the component is removed; Instance
			// re-adds one if needed later.
			SpectatingEntity = null;
			Destroy(this);
		}
	}

	void FindNewSpectatingEntity() {
		// Unity's null check skips a delayed call that arrives after this component was destroyed.
		if (this == null)
			return;
		
		MapQuadTree tree = Map.Instance.Root.GetTreeFor(new Vector2(transform.position.x, transform.position.z));
		
		System.Collections.Generic.List<ActiveThing> allThings = tree.ObjectsVisible;
	
		// Makes up to 100 random picks from the visible objects of the quadtree node under the
		// camera. A failed cast or an empty list throws and is swallowed, leaving the previous
		// value.
		for (int i = 0; i < 100; i++) {
			try {
				SpectatingEntity = (LivingEntity) allThings[Random.Range(0, allThings.Count)];
				if (SpectatingEntity != null && !SpectatingEntity.Dead)
					break;
			} catch (System.Exception) {
				
			}
		}
		// If every pick was dead, nothing is followed.
		if (SpectatingEntity && SpectatingEntity.Dead)
			SpectatingEntity = null;
	}

	void DelayedReset() {
		// Waits three seconds after a death before choosing a new entity.
		RunOnUnity.RunDelayed(3f, FindNewSpectatingEntity);
	}
}
