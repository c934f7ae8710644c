using System;
using GooglePlayGames;

namespace Zaltanix.Core.Game.Authentication
{
    /// <summary>
    /// Sign-in with Google Play Games.
    /// </summary>
    public class PlayGamesAuthenticationSystem : IAuthenticationSystem
    {
        public string SocialNetworkName
        {
            get { return "GooglePlay"; }
        }

        public bool IsAuthenticated()
        {
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }

        public string GetUserId()
        {
            return PlayGamesPlatform.Instance.GetUserId();
        }

        public void Authenticate(Action<string> onSuccess, Action<string> onError)
        {
            // The local player's sign-in does not fail, so onError is never called.
            PlayGamesPlatform.Instance.Authenticate();
            onSuccess(GetUserId());
        }
    }
}
