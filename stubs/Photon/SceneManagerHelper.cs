// Stand-in for Photon PUN's SceneManagerHelper (PUN not available here).
using UnityEngine.SceneManagement;

public static class SceneManagerHelper {
    public static string ActiveSceneName {
        get { return SceneManager.GetActiveScene().name; }
    }
}
