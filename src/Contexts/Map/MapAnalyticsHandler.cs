/*
 * Owns a CompositeDisposable created in the constructor and disposes it in Dispose, releasing
 * whatever was added to it; the analytics and game instance services are statically injected.
 */
using UnityEngine;

using System;
using UniRx;

using Services.Analytics;
using Services.GameCore;
using Services.Data;

using Kernel.SaveData;
using Kernel.ServiceLocator;
using Kernel.HSM;

using Types;
using Contexts;


namespace Contexts.Map
{
	public class MapAnalyticsHandler : IDisposable
	{
		[StaticInject]
		static IAnalytics _analytics;

		[StaticInject]
		static IGameInstance _gameInstance;
        
		private CompositeDisposable _disposable;

		public MapAnalyticsHandler()
		{
			_disposable = new CompositeDisposable();
		}

		public void Dispose()
		{
			if(_disposable != null)
			{
				_disposable.Dispose();
			}
		}
	}
}
