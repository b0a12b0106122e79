// Stand-in for GameSparks' typed request base (GameSparks SDK not available here): sends the request to the in-process backend stand-in.
using GameSparks.Backend;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using System;

namespace GameSparks.Api.Requests {
    public abstract class GSTypedRequest<TResponse> {
        private readonly Func<JObject, TResponse> makeResponse;

        /// <summary>
        /// The request's fields as they are sent; "@class" names the kind of request.
        /// </summary>
        public GSRequestData JSONData { get; private set; }

        internal GSTypedRequest(string requestClass, Func<JObject, TResponse> makeResponse) {
            this.makeResponse = makeResponse;
            JSONData = new GSRequestData();
            JSONData["@class"] = requestClass;
        }

        /// <summary>
        /// The backend answers at once, so the callback runs before Send returns.
        /// </summary>
        public void Send(Action<TResponse> callback) {
            JObject answer = BackendStandIn.Answer(JObject.FromObject(JSONData));
            TResponse response = makeResponse(answer);
            if (callback != null) {
                callback(response);
            }
        }
    }
}
