// Stand-ins for the plug-ins: the 2D Toolkit text mesh and the depth-of-field image effect hold their
// values, nothing is drawn; HarmonicMotion steps a damped spring by the frame's unscaled time.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text;
}

namespace UnityStandardAssets.ImageEffects {
	public class DepthOfField : MonoBehaviour {
		public Transform focalTransform;
		public float aperture, focalLength;
	}
}

namespace DigitalSalmon {
	public static class HarmonicMotion {
		public record struct DampenedSpringMotionParams(float DampingRatio, float AngularFrequency);

		public static DampenedSpringMotionParams CalcDampedSpringMotionParams(float dampingRatio, float angularFrequency) => new(dampingRatio, angularFrequency);

		public static void Calculate(ref float position, ref float velocity, float target, DampenedSpringMotionParams p) {
			float t = Time.unscaledDeltaTime, w = p.AngularFrequency;
			velocity = (velocity - t * w * w * (position - target)) / (1 + 2 * p.DampingRatio * w * t + w * w * t * t);
			position += velocity * t;
		}

		public static void Calculate(ref Vector3 position, ref Vector3 velocity, Vector3 target, DampenedSpringMotionParams p) {
			Calculate(ref position.x, ref velocity.x, target.x, p);
			Calculate(ref position.y, ref velocity.y, target.y, p);
			Calculate(ref position.z, ref velocity.z, target.z, p);
		}
	}
}
