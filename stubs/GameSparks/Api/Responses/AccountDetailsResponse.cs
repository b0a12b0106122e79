// Stand-in for GameSparks' AccountDetailsResponse (GameSparks SDK not available here).
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Responses {
    public class AccountDetailsResponse : GSTypedResponse {
        internal AccountDetailsResponse(JObject data) : base(data) {
        }
    }
}
