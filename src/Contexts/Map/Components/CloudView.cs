/*
 * Holds a per-cloud horizontal speed that CloudsView assigns and reads.
 */
using UnityEngine;

namespace Contexts.Map.Components
{
	public class CloudView : MonoBehaviour
	{
		public float Speed { get; set; }
	}
}
