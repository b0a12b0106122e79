// Stand-in for Unity's UnityEngine.WWW (engine not available here): reads file:// URLs at once; any other scheme
// ends with an error, as there is no network here.
using System;
using System.IO;

namespace UnityEngine {
    public class WWW : CustomYieldInstruction {
        public WWW(string url) {
            this.url = url;
            try {
                var uri = new Uri(url);
                if (!uri.IsFile) {
                    error = "Unsupported URL scheme: " + uri.Scheme;
                } else {
                    text = File.ReadAllText(uri.LocalPath);
                }
            } catch (UriFormatException e) {
                error = e.Message;
            } catch (IOException e) {
                error = e.Message;
            } catch (UnauthorizedAccessException e) {
                error = e.Message;
            }
            if (error != null) {
                text = "";
            }
        }

        public string url { get; }
        public string text { get; }
        public string error { get; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }
    }
}
