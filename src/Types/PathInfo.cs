/*
 * Pairs a waypoint with a flag marking whether it is busy.
 */
using Contexts.Game.Components;

namespace Types {
	public class PathInfo {
		public Waypoint Waypoint { get; set; }
		public bool IsBusy { get; set; }
	}
}
