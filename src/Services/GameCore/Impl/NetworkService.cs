/*
 * Talks to the game server with JSON bodies sent by HTTP POST: each public call serializes its
 * fields, builds a URL carrying the session id from IGameInstance and an MD5 signature of the
 * body, and runs a UniRx coroutine that retries, checks the reply's signature and hands the
 * unwrapped Data object to the caller. Auth must succeed first, since Save and Load add the access
 * token it stores and get no URL without it. It also checks reachability with a timed ping and
 * downloads images.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Data.Network;
using Extension;
using Kernel.ServiceLocator;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Utilities;

namespace Services.GameCore.Impl
{
	[RegisterSingleton(typeof(INetworkService))]
	public class NetworkService : INetworkService
	{
		[StaticInject] private static IGameInstance _gameInstance;
		
		/// <summary>
		/// Set only by Auth from the server reply; IsLoggedIn means this is non-empty.
		/// </summary>
		private string _accessToken;

		public bool IsLoggedIn
		{
			get { return !string.IsNullOrEmpty(_accessToken); }
		}

		public void Awake()
		{
		}

		public void Destroy()
		{
		}

		public void Reset()
		{
		}

		public void Auth(string inputToken, Action<bool> onComplete)
		{
			// An existing token short-circuits with success and sends no request.
			if (IsLoggedIn)
			{
				if (onComplete != null)
				{
					onComplete(true);
				}

				return;
			}

			var postData = new Dictionary<string, object>
			{
				{"input_token", inputToken},
			};
			var body = Serialize(postData);
			// Sent without an access token, as this is the call that obtains one.
			var url = GetUrl("auth", body, false);
			PostRequest(url, body, (result) =>
			{
				var response = GetServerResultData<AuthResult>(result);
				// A failed or unsigned reply yields null here, which leaves the service logged
				// out.
				_accessToken = response?.AccessToken;

				if (onComplete != null)
				{
					onComplete(IsLoggedIn);
				}
			});
		}
		
		public void Save(uint completedLevels, uint goldChanges, string commonData, string cityName, string cityData)
		{
			var postData = new Dictionary<string, object>
			{
				{"counter_1", completedLevels},
				{"counter_2", goldChanges},
				{"common", commonData},
				{"city_name", cityName},
				{"city", cityData},
			};
			var body = Serialize(postData);
			var url = GetUrl("save", body);
			// No callback, so the outcome is not reported to the caller.
			PostRequest(url, body);
		}

		public void Load(uint completedLevels, uint goldChanges, string cityName, Action<LoadResult> onComplete)
		{
			var postData = new Dictionary<string, object>
			{
				{"counter_1", completedLevels},
				{"counter_2", goldChanges},
				{"city_name", cityName},
			};
			var body = Serialize(postData);
			var url = GetUrl("load", body);
			PostRequest(url, body, (result) =>
			{
				var response = GetServerResultData<LoadResult>(result);
                if (onComplete != null)
				{
					onComplete(response);
				}
			});
		}
		
		public void Config(string clientVersion, int configVersion, Action<ConfigResult> onComplete)
		{
			var postData = new Dictionary<string, object>
			{
				{"client_version", clientVersion},
				{"config_version", configVersion},
			};
			var body = Serialize(postData);
			var url = GetUrl("config", body, false);
			// Uses 2 tries and a 5 second timeout instead of the Consts.Network defaults, and
			// needs no token.
			PostRequest(url, body, 2, 5, (result) =>
			{
				var response = GetServerResultData<ConfigResult>(result);
                if (onComplete != null)
				{
					onComplete(response);
				}
			});
		}

		private void PostRequest(string url, string body)
		{
			PostRequest(url, body, null);
		}
		
		private void PostRequest(string url, string body, Action<string> onComplete)
		{
			PostRequest(url, body, Consts.Network.ServerRequestTries, Consts.Network.ServerRequestTimeout, onComplete);
		}
		
		private void PostRequest(string url, string body, int triesCount, int timeout, Action<string> onComplete)
		{
			MainThreadDispatcher.StartCoroutine(PostRequestCoroutine(url, body, triesCount, timeout, onComplete));
		}

		private IEnumerator PostRequestCoroutine(string url, string body, int triesCount, int timeout, Action<string> onComplete)
		{
			var success = false;
			string rawResponse = null;

			var tryNumber = 0;
			var needTry = true;
			while (needTry)
			{
				++tryNumber;

				// A new upload handler is made each try because the request that owns it is
				// disposed at the end of the using block.
				UploadHandler upHandler = new UploadHandlerRaw(body.GetBytes(Encoding.UTF8))
	            {
	                contentType = "text/plain",
	            };

				using (var request = new UnityWebRequest(url, "POST", new DownloadHandlerBuffer(), upHandler))
				{
					request.timeout = timeout;

					yield return request.SendWebRequest();
					
					rawResponse = GetServerRawResult(request);

					// Success needs no network or HTTP error and a non-empty body whose signature
					// header matched; GetServerRawResult gives null otherwise.
					success = !request.isNetworkError && !request.isHttpError && !string.IsNullOrEmpty(rawResponse);
					// Retries only when no HTTP status arrived (code 0, e.g. a timeout); an HTTP
					// error reply ends the loop. With triesCount 2, a code-0 first try gives 1 < 2
					// so a second runs, and after it 2 < 2 stops.
					needTry = (request.responseCode == 0) && (tryNumber < triesCount);
				}
			}

			// The callback gets null on any failure, whatever the last body was.
			var serverResult = success ? rawResponse : null;
			if (onComplete != null)
			{
				onComplete(serverResult);
			}
		}

		private T GetServerResultData<T>(string serverResult)
		{
			// Replies are wrapped as ServerDataResult<T>; a null or unparsable body returns
			// default(T).
			var response = Deserialize<ServerDataResult<T>>(serverResult);
			if (response == null)
			{
				return default(T);
			}

			return response.Data;
		}

		private string Serialize<T>(T data)
		{
			return JsonConvert.SerializeObject(data);
		}
		
		private T Deserialize<T>(string input)
		{
			var result = default(T);

            if (string.IsNullOrEmpty(input))
            {
                return result;
            }

			// Malformed JSON is logged and gives default(T) instead of throwing inside the
			// coroutine.
			try
			{
				result = JsonConvert.DeserializeObject<T>(input);
			}
			catch(Exception ex)
			{
				Debug.LogError($"Deserialization failed: {ex}");
			}

			return result;
		}

		private string GetUrl(string requestKey, string body, bool includeAccessToken = true)
		{
			// The signature covers the exact serialized body, so the same string must be the one
			// posted.
			var url = string.Format("http://{0}:{1}/{2}/{3}?session_id={4}&signature={5}", Consts.Network.ServerIp, Consts.Network.ServerPort, "v1", requestKey, _gameInstance.SessionId, GetSignature(body));
			if (includeAccessToken)
			{
				// Without a token the URL becomes null after logging.
				if (string.IsNullOrEmpty(_accessToken))
				{
					Debug.LogError("No access token!");
					url = null;
				}
				else
				{
					url += $"&access_token={_accessToken}";
				}
			}
            return url;
        }

        private string GetSignature(string body)
        {
            // Session id, the fixed key string and the body joined by underscores, then
            // MD5-hashed; replies are checked with the same recipe.
            var signature = $"{_gameInstance.SessionId}_{"YOUR_SERVER_KEY"}_{body}";
            return signature.GetMD5Hash();
        }

		private string GetServerRawResult(UnityWebRequest request)
		{
            string serverResult = null;

			var headers = request.GetResponseHeaders();
            if (headers != null)
            {
                foreach (var pair in headers)
                {
                    // Header name is compared case-insensitively; the body is kept only when the
                    // header equals the signature recomputed over the downloaded body, otherwise
                    // null is returned.
                    if (pair.Key.ToLowerInvariant() == "x-signature")
					{
                        var bodyFromResponse = request.downloadHandler.text;
                        var signatureFromResponse = pair.Value;
                        var signatureToTest = GetSignature(bodyFromResponse);

                        if (signatureFromResponse == signatureToTest)
						{
                            serverResult = bodyFromResponse;
							break;
						}
                    }
                }
            }
			return serverResult;
		}

		public void CheckConnection(Action<NetworkReachability> onComplete)
		{
			var reachability = Application.internetReachability;
			// When the OS reports no reachability the ping is skipped.
			if (reachability == NetworkReachability.NotReachable)
			{
				onComplete(reachability);
			}
			else
			{
				MainThreadDispatcher.StartUpdateMicroCoroutine(PingCoroutine(reachability, onComplete));
			}
		}

		public void DownloadImage(string url, Action<Texture2D> onComplete)
		{
			MainThreadDispatcher.StartCoroutine(DownloadImageCoroutine(url, onComplete));
		}

		private IEnumerator PingCoroutine(NetworkReachability expectedReachability, Action<NetworkReachability> onComplete)
		{
			var reachability = NetworkReachability.NotReachable;

			var ping = new Ping("8.8.8.8");
			// Unscaled time, so the timeout still runs while SmartPause sets time scale to 0.
			var endTime = Time.unscaledTime + Consts.Network.PingTimeout;
			var isChecking = true;
			while (isChecking)
			{
				if (ping.isDone)
				{
					isChecking = false;
					// A ping finished in time reports the reachability passed in; passing
					// Consts.Network.PingTimeout reports NotReachable.
					reachability = expectedReachability;
				}
				else if (Time.unscaledTime > endTime)
				{
					isChecking = false;
					reachability = NetworkReachability.NotReachable;
				}
				else
				{
					yield return null;
				}
			}
			
			onComplete(reachability);
		}

		private IEnumerator DownloadImageCoroutine(string url, Action<Texture2D> onComplete)
		{
			using (var www = new WWW(url))
			{
				yield return www;
				
				if (onComplete != null)
				{
					// Called once the download ends, with the texture WWW produced.
					onComplete(www.texture);
				}
			}
		}
	}
}
