// Stand-in for GameSparks' LogEventRequest (GameSparks SDK not available here): runs a backend event by key with named attributes.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests {
    public class LogEventRequest : GSTypedRequest<LogEventResponse> {
        public LogEventRequest() : base(".LogEventRequest", data => new LogEventResponse(data)) {
        }

        public LogEventRequest SetEventKey(string eventKey) {
            JSONData["eventKey"] = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, string value) {
            JSONData[name] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value) {
            JSONData[name] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, GSRequestData value) {
            JSONData[name] = value;
            return this;
        }
    }
}
