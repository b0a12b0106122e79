// Stand-in for TrueSync's TrueSync.TSCollider2D and TSCircleCollider2D (lockstep library not available here).
// The game only looks these components up; TrueSync's own physics (OnSyncedTrigger* callbacks) is not part of the stand-in.
using UnityEngine;

namespace TrueSync {
    public class TSCollider2D : MonoBehaviour {
    }

    public class TSCircleCollider2D : TSCollider2D {
    }
}
