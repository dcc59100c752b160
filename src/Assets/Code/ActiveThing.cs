/*
 * A Thing with a Scale field, default 1; Map.Add lists only these as visible.
 */
namespace Assets.Code {
	public class ActiveThing : Thing {
		public float Scale = 1;
	}
}
