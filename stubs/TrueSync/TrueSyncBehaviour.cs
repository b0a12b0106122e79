// Stand-in for TrueSync's TrueSync.TrueSyncBehaviour (lockstep library not available here).
using UnityEngine;

namespace TrueSync {
    /// <summary>
    /// A behaviour that TrueSyncManager drives on the lockstep ticks. A behaviour of a player prefab
    /// has that player as owner; a scene behaviour has none (null) and reads empty input.
    /// </summary>
    public class TrueSyncBehaviour : MonoBehaviour {
        public TSPlayerInfo owner;

        public TSTransform2D tsTransform2D {
            get { return GetComponent<TSTransform2D>(); }
        }

        /// <summary>
        /// Once, on the first tick this behaviour takes part in, before any OnSyncedUpdate.
        /// </summary>
        public virtual void OnSyncedStart() {
        }

        /// <summary>
        /// Each tick, only on behaviours owned by the local player: set the input with TrueSyncInput.
        /// </summary>
        public virtual void OnSyncedInput() {
        }

        /// <summary>
        /// Each tick, with the owner's input of that tick readable through TrueSyncInput.
        /// </summary>
        public virtual void OnSyncedUpdate() {
        }
    }
}
