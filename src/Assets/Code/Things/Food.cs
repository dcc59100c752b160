/*
 * An ActiveThing with no members of its own, so Map.Add lists it as visible.
 */
namespace Assets.Code.Things {
	public class Food : ActiveThing {
	}
}
