// The start: the engine's part and a player's input, printing each step.
using UnityEngine;

Scene scene = new Scene();
Transform camera = scene.Camera.transform;
void Say(string line) => System.Console.WriteLine(line);
string Followed() => SpectateController.Instance.SpectatingEntity?.name ?? "nobody";

Target.Instance.Thing = scene.Food;
// Play(1) runs 30 frames of 1/30 s before the label texts are read.
Scene.Play(1);
Say($"Target on {scene.NameText.text}: scale {Target.Instance.transform.localScale}, {scene.DistanceText.text}");

// The first click turns spectating on; the later click flips the same static flag back off.
scene.Button.OnClick();
// The scroll delta is cleared after the first frame of the Hold below, so it counts once.
Input.mouseScrollDelta = new Vector2(0, 20);
Scene.Hold(1, KeyCode.W);
Scene.Play(4);
Say($"Spectate, scroll 20, W 1 s: FOV {scene.Camera.fieldOfView:F1}, camera at {camera.position}");
// Opening the menu runs PlaytimeMenu.OnEnable, which sets STATE false; closing it sets it true
// again.
scene.Menu.SetActive(true);
Scene.Hold(1, KeyCode.W);
scene.Menu.SetActive(false);
Say($"Menu open, W 1 s: camera at {camera.position}");

var first = Scene.Follow();
Say($"Left click: following {first.name} {Vector3.Distance(camera.position, first.transform.position):F2} away, FOV {scene.Camera.fieldOfView:F1}, aperture {scene.DepthOfField.aperture}");
first.Die();
Scene.Play(2.9f);
string before = Followed();
// Together 3.1 s, straddling the three-second wait before another creature is picked.
Scene.Play(0.2f);
Say($"{first.name} dies: following {before} 2.9 s later, {Followed()} 3.1 s later");
Input.mouseDown.Add(1);
Scene.Play(0.1f);
Say($"Right click: following {Followed()}, aperture {scene.DepthOfField.aperture}");
// Plus is down only on the first frame of the 0.1 s that F1 is held.
Scene.Press(KeyCode.F1, KeyCode.Plus);
Say($"F1 +: time scale {Time.timeScale}");

scene.Button.OnClick();
Scene.Play(0.1f);
Say($"Stop: controller gone {!scene.Camera.GetComponent<SpectateController>()}, overlay shown {scene.Overlay.activeSelf}");
scene.Food.Remove();
Say($"Food.Remove(): destroyed {!scene.Food}, visible things {Assets.Code.Maps.Map.Instance.Root.ObjectsVisible.Count}");
