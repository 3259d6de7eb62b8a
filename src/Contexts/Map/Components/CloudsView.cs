/*
 * Spawns two layers of clouds at startup and scrolls them sideways forever. Start fills one shared
 * list from the back layer and then the fore layer. LateUpdate moves every listed cloud by its own
 * speed and wraps it across a fixed horizontal band.
 */
using System.Collections.Generic;
using Kernel.Extensions;
using Lean.Pool;
using UnityEngine;

namespace Contexts.Map.Components
{
	public class CloudsView : MonoBehaviour
	{
		[SerializeField] CloudsData _backCloudsData;
		[SerializeField] CloudsData _foreCloudsData;

		List<CloudView> _clouds = new List<CloudView>();

		const float XPosValue = 30;

		void Start()
		{
			CreateClouds(_backCloudsData);
			CreateClouds(_foreCloudsData);
		}

		void CreateClouds(CloudsData cloudsData)
		{
			var count = Random.Range(cloudsData.CountMinMax.x, cloudsData.CountMinMax.y);
			for (int i = 0; i < count; i++)
			{
				// Pools are taken in turn by index, so the modulo needs at least one pool whenever
				// count is positive.
				var cloudView = cloudsData.Pools[i%cloudsData.Pools.Length].Spawn<CloudView>(Vector3.zero, Quaternion.identity, cloudsData.Container);
				var pos = new Vector3(Random.Range(-XPosValue, XPosValue), Random.Range(cloudsData.HeightMinMax.x, cloudsData.HeightMinMax.y));
				cloudView.transform.localPosition = pos;
				cloudView.Speed = Random.Range(cloudsData.SpeedMinMax.x, cloudsData.SpeedMinMax.y);
				_clouds.Add(cloudView);
			}
		}

		void LateUpdate()
		{
			foreach (var cloud in _clouds)
			{
				// Shifting by XPosValue before Mathf.Repeat and back after keeps x in [-30, 30): x
				// 29.5 plus a step of 1 gives 60.5, which repeats to 0.5 and lands at -29.5.
				cloud.transform.SetXLocalPosition(Mathf.Repeat(cloud.transform.localPosition.x + Time.deltaTime * cloud.Speed + XPosValue, 2*XPosValue) - XPosValue);
			}
		}
	}
}
