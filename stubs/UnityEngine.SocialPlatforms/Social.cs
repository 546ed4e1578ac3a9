// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms):
// the default platform has a local user whose sign-in is refused.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);

        void Authenticate(Action<bool, string> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    internal sealed class RefusingPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public string userName => string.Empty;
        public string id => string.Empty;
        public bool authenticated => false;

        /// <summary>
        /// Unity's default local platform signs the user in, but here sign-in is always refused at
        /// once.
        /// </summary>
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);

        public void Authenticate(Action<bool, string> callback) => callback?.Invoke(false, "Sign-in refused");
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new RefusingPlatform();

        public static ILocalUser localUser => Active.localUser;
    }
}
