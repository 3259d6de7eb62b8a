/*
 * Declares social sign-in. Init takes an optional completion callback. Login and Logout return
 * nothing; their outcomes arrive through LoginCompleted (with a bool) and LogoutCompleted. The
 * service also exposes the user's token, name and avatar texture.
 */
using System;
using Kernel.ServiceLocator;
using UnityEngine;

namespace Services.Social
{
    public interface ISocialService : IService
    {
        bool IsLoggedIn { get; }

        bool LoginSuggested { get; set; }

        event Action<bool> LoginCompleted;
        event Action LogoutCompleted;

        string UserToken { get; }

        string UserName { get; }

        Texture2D UserAvatar { get; }

        void Init(Action onComplete = null);

        void Login();

        void Logout();
    }
}
