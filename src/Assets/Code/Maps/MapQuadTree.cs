/*
 * Acts as a one-node map partition: any point lookup returns this same node and its single
 * visible-things list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Code.Maps {
	public class MapQuadTree {
		public List<ActiveThing> ObjectsVisible = new List<ActiveThing>();

		// The map is one node.
		public MapQuadTree GetTreeFor(Vector2 point) {
			return this;
		}
	}
}
