// Stand-in for GameSparks' LogEventResponse (GameSparks SDK not available here).
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Responses {
    public class LogEventResponse : GSTypedResponse {
        internal LogEventResponse(JObject data) : base(data) {
        }
    }
}
