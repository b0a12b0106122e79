using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace Zaltavik {
    /// <summary>
    /// Calls the game's own backend over HTTP. MakeApiCall posts the request as JSON to
    /// AlmeliaAPISettings.BaseUrl + url and hands back the answer, read as TResult, or the error the
    /// backend answered. The session ticket of a successful login is sent with every call that needs
    /// a login session.
    /// </summary>
    public static class AlmeliaAPI {
        public enum AuthType {
            None,
            LoginSession
        }

        private const string SessionHeader = "X-Authorization";

        private static readonly HttpClient client = new HttpClient();

        private static string sessionTicket;

        /// <summary>
        /// Runs the call to its end before returning, so the callback runs on the caller's thread.
        /// </summary>
        public static void MakeApiCall<TRequest, TResult>(string url, TRequest request, AuthType authType,
            Action<TResult> resultCallback, Action<string> errorCallback)
            where TRequest : AlmeliaRequest where TResult : new() {
            using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, AlmeliaAPISettings.BaseUrl + url)) {
                message.Content = new StringContent(JsonWrapper.SerializeObject(request), Encoding.UTF8, "application/json");
                if (authType == AuthType.LoginSession) {
                    message.Headers.Add(SessionHeader, sessionTicket);
                }
                using (HttpResponseMessage response = client.Send(message))
                using (StreamReader reader = new StreamReader(response.Content.ReadAsStream())) {
                    string body = reader.ReadToEnd();
                    if (!response.IsSuccessStatusCode) {
                        if (errorCallback != null) {
                            errorCallback(body);
                        }
                        return;
                    }
                    TResult result = JsonWrapper.DeserializeObject<TResult>(body);
                    LoginResult login = result as LoginResult;
                    if (login != null) {
                        sessionTicket = login.sessionTicket;
                    }
                    if (resultCallback != null) {
                        resultCallback(result);
                    }
                }
            }
        }
    }
}
