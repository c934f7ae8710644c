using System;

namespace Zaltanix.Core.Game.Authentication
{
    /// <summary>
    /// Sign-in with the platform's social network.
    /// </summary>
    public interface IAuthenticationSystem
    {
        string SocialNetworkName { get; }

        bool IsAuthenticated();

        /// <summary>
        /// The signed-in player's id on the social network; null when not signed in.
        /// </summary>
        string GetUserId();

        /// <summary>
        /// Signs in; onSuccess gets the player's id, onError the reason.
        /// </summary>
        void Authenticate(Action<string> onSuccess, Action<string> onError);
    }
}
