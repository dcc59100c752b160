/*
 * Holds one static client flag, false by default, shared by all code.
 */
namespace Assets.Code.Generic {
	public class CustomNetworkManager {
		public static bool IsClient;
	}
}
