// Stand-in for TrueSync's TrueSync.TSPlayerInfo (lockstep library not available here): a player of the lockstep session.
namespace TrueSync {
    public class TSPlayerInfo {
        /// <summary>
        /// The player's number in the session; inputs of a tick are kept by this id.
        /// </summary>
        internal readonly byte Id;

        public string Name { get; private set; }

        internal TSPlayerInfo(byte id, string name) {
            Id = id;
            Name = name;
        }
    }
}
