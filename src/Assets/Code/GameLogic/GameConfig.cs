/*
 * Holds the vision-blocking layer mask; 256 is bit 8, the Rock's layer.
 */
namespace Assets.Code.GameLogic {
	public class GameConfig {
		public int BlockVisionLayerMask = 256;
	}
}
