/*
 * Gives each added thing the next ID from zero, listing only ActiveThings as visible; Remove
 * unlists it and sets its ID to −1.
 */
using UnityEngine;

namespace Assets.Code.Maps {
	public class Map : MonoBehaviour {
		public static Map Instance;

		public float AdditionalAperture;

		public MapQuadTree Root = new MapQuadTree();

		private int nextID;

		void Awake() {
			Instance = this;
		}

		public void Add(Thing thing) {
			thing.ID = nextID++;
			if (thing is ActiveThing)
				Root.ObjectsVisible.Add((ActiveThing) thing);
		}

		public void Remove(Thing thing) {
			Root.ObjectsVisible.Remove(thing as ActiveThing);
			thing.ID = -1;
		}
	}
}
