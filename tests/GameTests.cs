using UnityEngine;
using Xunit;
using Assets.Code;
using Assets.Code.GameLogic;
using Assets.Code.Generic;
using Assets.Code.Maps;

// One class: the engine stand-in keeps its state in statics.
public class GameTests {
	Scene scene;
	Transform camera;

	public GameTests() {
		// Destroys every GameObject left over, drops pending coroutines and held keys and restores
		// timeScale to 1; Time.time keeps rising across tests.
		Engine.Reset();
		// Reset leaves this static flag alone, so a test that ended spectating would make the
		// click below switch spectating off.
		Assets.Code.GameLogic.UI.SpectateButton.IsSpectating = false;
		scene = new Scene();
		camera = scene.Camera.transform;
		scene.Button.OnClick();
		Scene.Play(0.1f);
	}

	[Fact]
	public void ThingRegistersAndRemoves() {
		Assert.NotEqual(-1, scene.Food.ID);
		scene.Food.Remove();
		Assert.Equal(-1, scene.Food.ID);
		Assert.False(scene.Food);
		// Destroying the Wolf's GameObject, not calling Remove, is also expected to unlist it,
		// leaving Player and Deer in insertion order.
		Object.Destroy(scene.Wolf.gameObject);
		Assert.Equal(new ActiveThing[] { scene.Player, scene.Deer }, Map.Instance.Root.ObjectsVisible);
	}

	[Fact]
	public void ThingRules() {
		CustomNetworkManager.IsClient = true;
		scene.Food.Remove();
		// Set back before any assert can throw, so the static flag cannot stay on for later tests.
		CustomNetworkManager.IsClient = false;
		Assert.True(scene.Food);
		Assert.DoesNotContain(scene.Food, Map.Instance.Root.ObjectsVisible);
		Thing stone = new GameObject("Stone").AddComponent<Thing>();
		stone.gameObject.SetActive(false);
		scene.Food.gameObject.SetActive(false);
		// After 0.05 s the plain Thing must still be off, but after 0.11 s in total it must be on
		// again, while Food stays off.
		Engine.Frame(0.05f);
		Assert.False(stone.gameObject.activeSelf);
		Engine.Frame(0.06f);
		Assert.True(stone.gameObject.activeSelf);
		Assert.False(scene.Food.gameObject.activeSelf);
	}

	[Fact]
	public void TargetMarksThing() {
		Target.Instance.Thing = scene.Food;
		Scene.Play(0.5f);
		Transform marker = Target.Instance.transform;
		Assert.Equal("Food", scene.NameText.text);
		// 1.41 matches the Player at the origin to the Food at (1, 0, 1): √(1² + 1²) ≈ 1.414.
		Assert.Equal("1.41m", scene.DistanceText.text);
		Assert.Equal(new Vector3(-1.1f, 1.1f, 1.1f), marker.localScale);
		Assert.Equal(scene.Food.transform.position, marker.position);
		Assert.Equal(15, scene.Sprite.localEulerAngles.z, 3);
		Assert.Equal(0, Vector3.Distance(marker.forward, (camera.position - marker.position).normalized), 4);
		Target.Instance.Thing = scene.Wolf;
		Assert.Equal(-0.6f, marker.localScale.x);
		Target.Instance.Thing = null;
		Assert.False(marker.gameObject.activeSelf);
	}

	[Fact]
	public void SpectateStopsAndStarts() {
		SpectateController first = SpectateController.Instance;
		scene.Button.OnClick();
		Engine.Frame(0.1f);
		Assert.False(first);
		Assert.False(scene.Overlay.activeSelf);
		scene.DepthOfField.focalTransform = camera;
		scene.Button.OnClick();
		Assert.True(scene.Overlay.activeSelf);
		Engine.Frame(0.1f);
		Assert.True(scene.Camera.GetComponent<SpectateController>());
		Assert.Null(scene.DepthOfField.focalTransform);
	}

	[Fact]
	public void FreeFlightMovesOnKeys() {
		SpectateController.Instance.SmoothPosition = false;
		// One second of S moves z from −10 to −15, 5 per second; with LeftShift, A covers 15,
		// three times that.
		Scene.Hold(1, KeyCode.S);
		Assert.Equal(-15, camera.position.z, 2);
		Scene.Hold(1, KeyCode.A, KeyCode.LeftShift);
		Assert.Equal(-15, camera.position.x, 2);
		// Axes are cleared after each frame, so the 30 reaches only the first frame; 3 s let the
		// yaw settle.
		Input.axes["Mouse X"] = 30;
		Scene.Play(3);
		Assert.Equal(30, camera.rotation.eulerAngles.y, 1);
	}

	[Fact]
	public void FreeFlightLimits() {
		SpectateController.Instance.SmoothPosition = false;
		scene.Menu.SetActive(true);
		Scene.Hold(1, KeyCode.W);
		Assert.Equal(-10, camera.position.z);
		scene.Menu.SetActive(false);
		Scene.Hold(1, KeyCode.W);
		// The expected stop near −5.7 is short of the Rock's near surface at −5.5 (centre −5,
		// radius 0.5).
		Assert.InRange(camera.position.z, -5.8f, -5.6f);
		Input.mouseScrollDelta = new Vector2(0, 100);
		Scene.Play(5);
		Assert.InRange(scene.Camera.fieldOfView, 124.9f, 125);
	}

	[Fact]
	public void ClickFollowsLivingCreature() {
		scene.Player.Die();
		scene.Deer.Die();
		Assert.Same(scene.Wolf, Scene.Follow());
		Assert.Equal(4, Vector3.Distance(camera.position, scene.Wolf.transform.position), 2);
		Assert.Equal(52, scene.Camera.fieldOfView, 1);
		Assert.Equal(8, scene.DepthOfField.aperture, 3);
		Input.mouseDown.Add(1);
		Engine.Frame(0.1f);
		Assert.Null(SpectateController.Instance.SpectatingEntity);
		Assert.Equal(5, scene.DepthOfField.aperture);
		scene.Wolf.Die();
		Assert.Null(Scene.Follow());
	}

	[Fact]
	public void BlockedViewJumpsClear() {
		Vector3 creature = Scene.Follow().transform.position;
		GameObject rock = new GameObject("Rock") { layer = 8 };
		rock.transform.position = Vector3.Lerp(camera.position, creature, 0.5f);
		rock.AddComponent<SphereCollider>();
		Engine.Frame(0.1f);
		Assert.False(Physics.Raycast(camera.position, creature - camera.position, out _, 4, 256));
		Assert.Equal(4, Vector3.Distance(camera.position, creature), 3);
	}

	[Fact]
	public void DeathPicksAnotherAfterThreeSeconds() {
		LivingEntity first = Scene.Follow();
		first.Die();
		Scene.Play(2.9f);
		// 2.9 s is 87 frames, still before the switch; 0.2 s more makes 3.1 s, past it.
		Assert.Same(first, SpectateController.Instance.SpectatingEntity);
		Scene.Play(0.2f);
		Assert.False(SpectateController.Instance.SpectatingEntity.Dead);
	}

	[Fact]
	public void FKeysChangeTimeFocusAndAperture() {
		Scene.Press(KeyCode.F1, KeyCode.Minus);
		Assert.Equal(1, Time.timeScale);
		Scene.Press(KeyCode.F1, KeyCode.Plus);
		Assert.Equal(0.85f, Time.timeScale, 4);
		Scene.Press(KeyCode.F2, KeyCode.KeypadPlus);
		Assert.Equal(0.5f, scene.DepthOfField.focalLength);
		Scene.Press(KeyCode.F3, KeyCode.Minus);
		Assert.Equal(-0.5f, scene.DepthOfField.aperture);
		// From 0.85, seven steps of 0.15 would pass below zero, so the expected 0.05 implies a
		// floor.
		for (int i = 0; i < 7; i++)
			Scene.Press(KeyCode.F1, KeyCode.KeypadPlus);
		Assert.Equal(0.05f, Time.timeScale);
	}
}
