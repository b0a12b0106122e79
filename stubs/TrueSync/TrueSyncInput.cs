// Stand-in for TrueSync's TrueSync.TrueSyncInput (lockstep library not available here).
using System;
using System.Collections.Generic;

namespace TrueSync {
    /// <summary>
    /// Set* writes the local player's input while TrueSyncManager runs OnSyncedInput; Get* reads the
    /// input of the running behaviour's owner while it runs OnSyncedUpdate. A key that was not set
    /// reads as the type's default.
    /// </summary>
    public static class TrueSyncInput {
        private static InputData writing;
        private static InputData reading;

        internal static void BeginWrite(InputData target) {
            writing = target;
        }

        internal static void BeginRead(InputData source) {
            reading = source;
        }

        internal static void End() {
            writing = null;
            reading = null;
        }

        public static void SetInt(byte key, int value) {
            Writable().Ints[key] = value;
        }

        public static void SetString(byte key, string value) {
            Writable().Strings[key] = value;
        }

        public static void SetTSVector(byte key, TSVector value) {
            Writable().TSVectors[key] = value;
        }

        public static int GetInt(byte key) {
            return Read(Readable().Ints, key);
        }

        public static string GetString(byte key) {
            return Read(Readable().Strings, key);
        }

        public static TSVector GetTSVector(byte key) {
            return Read(Readable().TSVectors, key);
        }

        private static InputData Writable() {
            if (writing == null) {
                throw new InvalidOperationException("TrueSyncInput.Set* is only valid inside OnSyncedInput.");
            }
            return writing;
        }

        private static InputData Readable() {
            if (reading == null) {
                throw new InvalidOperationException("TrueSyncInput.Get* is only valid inside OnSyncedUpdate.");
            }
            return reading;
        }

        private static T Read<T>(Dictionary<byte, T> table, byte key) {
            T value;
            table.TryGetValue(key, out value);
            return value;
        }
    }
}
