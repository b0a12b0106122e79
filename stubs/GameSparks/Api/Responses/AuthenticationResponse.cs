// Stand-in for GameSparks' AuthenticationResponse (GameSparks SDK not available here).
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Responses {
    public class AuthenticationResponse : GSTypedResponse {
        internal AuthenticationResponse(JObject data) : base(data) {
        }

        public string AuthToken {
            get { return (string)data["authToken"]; }
        }

        public string UserId {
            get { return (string)data["userId"]; }
        }
    }
}
