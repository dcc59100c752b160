/*
 * Keeps one shared instance per type T, made with its parameterless constructor.
 */
namespace Assets.Code.Generic {
	public static class AutoSerializedAsset<T> where T : new() {
		public static readonly T Asset = new T();
	}
}
