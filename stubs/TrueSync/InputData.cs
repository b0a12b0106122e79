// Stand-in for TrueSync's per-player input of one tick (lockstep library not available here).
using System.Collections.Generic;

namespace TrueSync {
    /// <summary>
    /// What one player set in OnSyncedInput for one tick. Each value type has its own table, so an
    /// int and a string may share a key.
    /// </summary>
    internal sealed class InputData {
        internal readonly Dictionary<byte, int> Ints = new Dictionary<byte, int>();
        internal readonly Dictionary<byte, string> Strings = new Dictionary<byte, string>();
        internal readonly Dictionary<byte, TSVector> TSVectors = new Dictionary<byte, TSVector>();

        internal static readonly InputData Empty = new InputData();
    }
}
