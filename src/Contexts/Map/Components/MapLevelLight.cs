/*
 * Gives other code read-only access to an inspector-assigned SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Contexts.Map.Components
{
	public class MapLevelLight : MonoBehaviour
	{
		[SerializeField] SpriteRenderer _spriteRenderer;

		public SpriteRenderer SpriteRenderer
		{
			get
			{
				return _spriteRenderer;
			}
		}
	}
}
