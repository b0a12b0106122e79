// Stand-in for Unity's UnityEngine.Social and SocialPlatforms.ILocalUser (engine not available here): no social
// platform signs anyone in here, so the local user is never authenticated.
namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
    }
}

namespace UnityEngine {
    public static class Social {
        sealed class LocalUser : SocialPlatforms.ILocalUser {
            public bool authenticated { get { return false; } }
        }

        static readonly SocialPlatforms.ILocalUser user = new LocalUser();

        public static SocialPlatforms.ILocalUser localUser { get { return user; } }
    }
}
