/*
 * Wraps the Facebook SDK for login and profile data. Init starts or reuses the SDK and calls the
 * stored callback either at once or from the SDK's init callback; after SDK start or a login with
 * an active session, LoadUserData sends two Graph requests whose callbacks save the user's name
 * into the common player save and download the avatar through INetworkService into a PNG file
 * under persistentDataPath. LoginCompleted and LogoutCompleted report the outcome of Login and
 * Logout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data.PlayerSaves;
using Kernel.ServiceLocator;
using Services.Data;
using Services.GameCore;
using Facebook.Unity;
using UnityEngine;

namespace Services.Social.Impl
{
	[RegisterSingleton(typeof(ISocialService))]
	public class FBSocialService : ISocialService
	{
		[StaticInject] private static IPlayerSaves _playerSaves;
		[StaticInject] private static INetworkService _networkService;

		private Action _initOnCompleteCallback;
		
		/// <summary>
		/// Start with no-op handlers so they can be raised without null checks.
		/// </summary>
		public event Action<bool> LoginCompleted = a => { };
		public event Action LogoutCompleted = () => { };

		public SocialData SocialData => _playerSaves.Data.Common.Social;
		public string UserToken => AccessToken.CurrentAccessToken?.TokenString;
		public bool IsLoggedIn => FB.IsLoggedIn;
		public bool LoginSuggested
		{
			get { return SocialData.LoginSuggested; }
			set
			{
				SocialData.LoginSuggested = value;
				// Each change writes the common save at once.
				_playerSaves.SaveCommon();
			}
		}
		public string UserName
		{
			get { return SocialData.UserName; }
			private set
			{
				SocialData.UserName = value;
				_playerSaves.SaveCommon();
			}
		}
		public Texture2D UserAvatar
		{
			get
			{
				Texture2D cachedTexture = null;
				var path = UserAvatarPath;
                if (File.Exists(path))
                {
                    // Re-read from disk on every get, giving a new texture each time; the 2x2 size
                    // is replaced by LoadImage, and no file gives null.
                    cachedTexture = new Texture2D(2, 2);
                    cachedTexture.LoadImage(File.ReadAllBytes(path));
                }

				return cachedTexture;
			}
			private set
			{
				var texture = value;
                var path = UserAvatarPath;
				if (texture != null)
				{
					// Creates the folder the first time; a null texture deletes the cached file
					// instead.
					var directoryPath = Path.GetDirectoryName(path);
					if (!Directory.Exists(directoryPath))
					{
						Directory.CreateDirectory(directoryPath);
					}

					File.WriteAllBytes(path, texture.EncodeToPNG());
				}
				else
				{
					if (File.Exists(path))
					{
						File.Delete(path);
					}
				}
			}
		}
		public string UserAvatarPath => Path.Combine(Application.persistentDataPath, "Storage/Social/avatar.png");

		public void Awake()
		{
		}

		public void Destroy()
		{
		}

		public void Reset()
		{
		}

		public void Init(Action onComplete)
		{
			// Kept because, with an uninitialized SDK, it is called later from FBInitCallback.
			_initOnCompleteCallback = onComplete;
			
			if (FB.IsInitialized)
			{
				FB.ActivateApp();

				if (_initOnCompleteCallback != null)
				{
					_initOnCompleteCallback();
				}
			}
            else
            {
                FB.Init(FBInitCallback);
            }
		}

		public void Login()
		{
			FB.LogInWithReadPermissions(new[] { "public_profile", "email" }, FBLoginCallback);
		}

		public void Logout()
		{
			FB.LogOut();
			
			LogoutCompleted();
		}

		private void FBInitCallback()
		{
			if (FB.IsInitialized)
			{
				Debug.Log($"{nameof(FBSocialService)}. Initialized");
				FB.ActivateApp();
                if (IsLoggedIn) LoadUserData();
            }
            else
			{
				Debug.LogError($"{nameof(FBSocialService)}. Failed to initialize the Facebook SDK");
			}

			// Runs whether or not SDK start succeeded.
			if (_initOnCompleteCallback != null)
			{
				_initOnCompleteCallback();
			}
        }

		private void FBLoginCallback(ILoginResult result)
		{
            if (IsLoggedIn)
            {
                Debug.Log($"{nameof(FBSocialService)}. Login successful");
				LoadUserData();
            }
            else
            {
                Debug.LogError($"{nameof(FBSocialService)}. Failed to login.");
				
                if (result != null)
                {
					Debug.Log($"{nameof(FBSocialService)}. Error: {result.Error}");
					Debug.Log($"{nameof(FBSocialService)}. Raw result: {result.RawResult}");
					Debug.Log($"{nameof(FBSocialService)}. Cancelled: {result.Cancelled}");
                }
            }

            // Raised on success and failure alike, carrying whether a session is now active.
            LoginCompleted(IsLoggedIn);
		}

		private void LoadUserData()
		{
			// Two separate requests, each handled by its own callback that updates only its own
			// field.
			FB.API("/me?fields=first_name,last_name", HttpMethod.GET, FBUserNameCallback);
			FB.API("/me/picture?redirect=false", HttpMethod.GET, FBUserAvatarCallback);
		}

		private void FBUserNameCallback(IGraphResult result)
        {
			if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
			{
				var firstName = string.Empty;
				Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "first_name", out firstName);

				var lastName = string.Empty;
				Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "last_name", out lastName);

				// First and last name joined by a space, e.g. A and B give "A B"; the setter saves
				// it.
				UserName = $"{firstName} {lastName}";
			}
        }

		private void FBUserAvatarCallback(IGraphResult result)
		{
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null)
            {
                // redirect=false makes the Graph reply a JSON object whose data.url points to the
                // image.
                if (Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "data", out IDictionary<string, object> data))
                {
                    if (Facebook.Unity.Utilities.TryGetValue(data, "url", out string url))
                    {
						_networkService.DownloadImage(url, (texture) =>
						{
							// Goes through the private setter, which writes the texture to
							// UserAvatarPath as PNG.
							UserAvatar = texture;
						});
                    }
                }
            }
        }
    }
}
