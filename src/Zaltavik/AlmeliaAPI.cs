using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace Zaltavik {
    /// <summary>
    /// Calls the game's own backend over HTTP. MakeApiCall posts the request as JSON to
    /// AlmeliaAPISettings.BaseUrl + url and hands back the answer, read as TResult, or an error
    /// message. The session ticket of a successful login is kept and sent with every call that
    /// needs a login session; such a call made before a login fails.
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
            if (authType == AuthType.LoginSession && string.IsNullOrEmpty(sessionTicket)) {
                Fail(url, "Must be logged in to call this method", errorCallback);
                return;
            }

            string body;
            try {
                using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, AlmeliaAPISettings.BaseUrl + url)) {
                    message.Content = new StringContent(JsonWrapper.SerializeObject(request), Encoding.UTF8, "application/json");
                    if (authType == AuthType.LoginSession) {
                        message.Headers.Add(SessionHeader, sessionTicket);
                    }
                    using (HttpResponseMessage response = client.Send(message))
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream())) {
                        body = reader.ReadToEnd();
                        if (!response.IsSuccessStatusCode) {
                            string error = string.IsNullOrEmpty(body) ? ((int)response.StatusCode + " " + response.ReasonPhrase) : body;
                            Fail(url, error, errorCallback);
                            return;
                        }
                    }
                }
            } catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is UriFormatException || e is IOException) {
                Fail(url, e.Message, errorCallback);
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

        private static void Fail(string url, string error, Action<string> errorCallback) {
            LogUtil.Error("AlmeliaAPI " + url + " failed: " + error);
            if (errorCallback != null) {
                errorCallback(error);
            }
        }
    }
}
