/*
 * Inspector-set settings for one cloud layer: the pools its clouds come from, the parent they go
 * under, and min/max ranges for count, speed and height, exposed read-only for CloudsView.
 */
using System;
using Kernel.Extensions;
using Lean.Pool;
using UnityEngine;

namespace Contexts.Map.Components
{
	[Serializable]
	public class CloudsData
	{
		[SerializeField] LeanGameObjectPool[] _pools;
		[SerializeField] Transform _container;
		/// <summary>
		/// x and y go to the integer Random.Range, whose upper bound is exclusive, so y itself is
		/// never drawn.
		/// </summary>
		[SerializeField] Vector2Int _countMinMax;
		[SerializeField] Vector2 _speedMinMax;
		[SerializeField] Vector2 _heightMinMax;

		public LeanGameObjectPool[] Pools
		{
			get
			{
				return _pools;
			}
		}

		public Transform Container
		{
			get
			{
				return _container;
			}
		}

		public Vector2Int CountMinMax
		{
			get
			{
				return _countMinMax;
			}
		}

		public Vector2 SpeedMinMax
		{
			get
			{
				return _speedMinMax;
			}
		}

		public Vector2 HeightMinMax
		{
			get
			{
				return _heightMinMax;
			}
		}
	}

}
