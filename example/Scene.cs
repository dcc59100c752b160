// What a scene of the game would hold, made as the engine loads it.
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Assets.Code.Things;
using Assets.Code.GameLogic;
using Assets.Code.GameLogic.UI;
using Assets.Code.Maps;
using Assets.Code.UI;
using Assets.Code.UI.Settings;

/// <summary>
/// Building a Scene creates all objects at once; each AddComponent on an active GameObject runs
/// Awake and OnEnable right away, so singletons such as Map.Instance exist as soon as their
/// component is added.
/// </summary>
public class Scene {
	public Camera Camera;
	public DepthOfField DepthOfField;
	public LivingEntity Player, Wolf, Deer;
	public Food Food;
	public GameObject Menu, Overlay;
	public SpectateButton Button;
	public tk2dTextMesh NameText, DistanceText;
	public Transform Sprite = new GameObject("Sprite").transform;

	public Scene() {
		Map map = Add<Map>("Map");
		map.AdditionalAperture = 0.5f;
		map.gameObject.AddComponent<Controls>();
		Camera = Add<Camera>("Camera", new Vector3(0, 2, -10));
		DepthOfField = Camera.gameObject.AddComponent<DepthOfField>();
		Camera.gameObject.AddComponent<InGameCamera>();
		Player = Add<LivingEntity>("Player");
		// Awake has already run by the time CurrentLivingEntity is assigned.
		Player.gameObject.AddComponent<PlayerController>().CurrentLivingEntity = Player;
		Wolf = Add<LivingEntity>("Wolf", new Vector3(6, 0, 8));
		Deer = Add<LivingEntity>("Deer", new Vector3(-6, 0, 12));
		foreach (LivingEntity creature in new[] { Player, Wolf, Deer })
			creature.gameObject.AddComponent<Rigidbody>();
		Food = Add<Food>("Food", new Vector3(1, 0, 1));
		// Layer 8 is the bit that GameConfig's mask 256 selects, so vision raycasts hit this rock.
		Add<SphereCollider>("Rock", new Vector3(0, 2, -5)).gameObject.layer = 8;
		Overlay = Add<MySpectator>("Overlay").gameObject;
		Overlay.SetActive(false);
		Menu = Add<PlaytimeMenu>("Menu").gameObject;
		// Menu woke active, so its OnEnable cleared PlaytimeMenu.STATE; deactivating runs
		// OnDisable and sets it true again.
		Menu.SetActive(false);
		Button = Add<SpectateButton>("SpectateButton");
		// Set writes into Target.Instance, so Target has to be added before the Set calls.
		Add<Target>("Target");
		NameText = Set("nameTextMesh", Add<tk2dTextMesh>("Name"));
		DistanceText = Set("distanceTextMesh", Add<tk2dTextMesh>("Distance"));
		Set("Sprite", Sprite);
	}

	static T Add<T>(string name, Vector3 position = default) where T : Component, new() {
		GameObject gameObject = new GameObject(name);
		gameObject.transform.position = position;
		return gameObject.AddComponent<T>();
	}

	T Set<T>(string field, T value) {
		// A wrong field name makes GetField return null, and SetValue then throws.
		typeof(Target).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Target.Instance, value);
		return value;
	}

	public static void Play(float seconds) {
		// A fractional frame count rounds up: Play(0.05f) gives 1.5, so i = 0 and 1 both run, two
		// frames.
		for (int i = 0; i < seconds * 30; i++)
			Engine.Frame(1 / 30f);
	}

	public static void Hold(float seconds, params KeyCode[] keys) {
		Input.held.UnionWith(keys);
		Play(seconds);
		// Clears every held key afterwards, including ones held before the call.
		Input.held.Clear();
	}

	public static LivingEntity Follow() {
		// The button counts only in the first frame; the 5 s let the camera settle on the chosen
		// creature.
		Input.mouseDown.Add(0);
		Play(5);
		return SpectateController.Instance.SpectatingEntity;
	}

	public static void Press(KeyCode held, KeyCode key) {
		// Input.Clear empties down after each frame, so key is down only for the first frame of
		// the hold.
		Input.down.Add(key);
		Hold(0.1f, held);
	}
}
