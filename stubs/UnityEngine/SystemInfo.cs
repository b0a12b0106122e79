// Stand-in for Unity's UnityEngine.SystemInfo (engine not available here). deviceUniqueIdentifier is the
// environment variable WARZONE_DEVICE_ID if set, else a hash of this machine's id (/etc/machine-id, or the
// machine name), stable across runs.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
    public static class SystemInfo {
        public static string deviceUniqueIdentifier {
            get {
                string id = Environment.GetEnvironmentVariable("WARZONE_DEVICE_ID");
                if (!string.IsNullOrEmpty(id)) {
                    return id;
                }
                string machine = null;
                try {
                    if (File.Exists("/etc/machine-id")) {
                        machine = File.ReadAllText("/etc/machine-id").Trim();
                    }
                } catch (IOException) {
                } catch (UnauthorizedAccessException) {
                }
                if (string.IsNullOrEmpty(machine)) {
                    machine = Environment.MachineName;
                }
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("warzone-device:" + machine));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }
}
