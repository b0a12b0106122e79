// Stand-in for Google Play Games' PlayGamesClientConfiguration (sign-in service not available here): the settings given at initialisation.
namespace GooglePlayGames.BasicApi {
    public class PlayGamesClientConfiguration {
        public string PermissionRationale { get; private set; }

        public class Builder {
            private string permissionRationale;

            public Builder WithPermissionRationale(string rationale) {
                permissionRationale = rationale;
                return this;
            }

            public PlayGamesClientConfiguration Build() {
                return new PlayGamesClientConfiguration { PermissionRationale = permissionRationale };
            }
        }
    }
}
