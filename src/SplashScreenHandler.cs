/*
 * Splash scene that waits for the backend profile, then loads game data through GlobalAppData.
 * Once the data has loaded and setReady has been called, it fires the animator's finish trigger.
 * After that, space loads TutorialScene for players without a username, or IntroScene otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class SplashScreenHandler : MonoBehaviour {
    bool ready;
    bool sucess;

    [SerializeField]
    Animator animator;

    private IEnumerator Start () {
        LogUtil.Info("[SSLog] SplashScreen.Start");
        yield return new WaitUntil(() => BackendManager.ProfileIsReady == true);
        if(!BackendManager.ProfileIsReady){
            LogUtil.Error("[SSLog] got timeout probably.");
        }

        // OnDataReady receives the load result and records it in sucess.
        StartCoroutine(GlobalAppData.instance.PrepareGameData(OnDataReady));
    }

    public void setReady(){
        this.ready = true;
    }

    void OnDataReady(bool bSuccess)
    {
        Debug.Log(BackendManager.ProfileIsReady);
        sucess = bSuccess;

        if (!bSuccess)
        {
            Debug.Log("ERROR LOADING DATA");
        }
    }

    void Update () {
        if(ready && sucess){
            // Fires every frame while both flags hold; loadGame clears ready to stop it.
            animator.SetTrigger("finish");
        }

        if(sucess && Input.GetKeyDown("space")){
            loadGame();
        }
    }

    void loadGame(){
        string scene = string.IsNullOrEmpty(GlobalAppData.instance.playerProfile.username) ? "TutorialScene" : "IntroScene";
        SceneManager.LoadSceneAsync(scene);
        this.ready = false;
    }
}
