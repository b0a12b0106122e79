// The scenes that the game loads by name, built in code with just the objects and field values the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneBuilder;

public static class Scenes {
    public const string Boot = "BootScene";

    /// <summary>What each input field calls when its edit ends, as the scene wires onEndEdit.</summary>
    public static readonly Dictionary<InputField, Action> EndEdit = new Dictionary<InputField, Action>();

    public static void Register() {
        SceneManager.RegisterScene(Boot, BuildBoot);
        SceneManager.RegisterScene("TutorialScene", BuildTutorial);
        SceneManager.RegisterScene("IntroScene", IntroScene.Build);
        Prefabs.Register();
        MatchScenes.Register();
        ToolScenes.Register();
    }

    /// <summary>The first scene: the objects kept alive across scenes, and the splash screen.</summary>
    private static void BuildBoot() {
        GameObject app = Object("GlobalAppData");
        GlobalAppData appData = app.AddComponent<GlobalAppData>();
        Set(appData, "dataLoader", app.AddComponent<GameDataLoader>());
        Set(appData, "onlineServices", app.AddComponent<BackendManager>());
        Set(appData, "defaultHandIDs", new List<string> { "ud_1_01", "ud_1_04", "ud_2_01", "ud_2_02", "ud_3_03", "ud_4_01", "ud_4_05", "ud_5_02" });

        // Scene views have fixed ids outside the range that PhotonViewIdGenerator draws unit ids from (2..9999).
        GameObject manager = Object("GameManager");
        manager.AddComponent<PhotonView>().viewID = 1;
        manager.AddComponent<GameManager>();
        manager.AddComponent<NetLauncher>();

        GameObject randomizer = Object("SeededRandomizer");
        randomizer.AddComponent<PhotonView>().viewID = 10000;
        randomizer.AddComponent<SeededRandomizer>();

        GameObject splash = Object("SplashScreen");
        Set(splash.AddComponent<SplashScreenHandler>(), "animator", splash.AddComponent<Animator>());
    }

    /// <summary>Tutorial screens stepped through with Next; the last one asks for the player's name.</summary>
    private static void BuildTutorial() {
        TutorialSceneHandler handler = Add<TutorialSceneHandler>("Tutorial");
        GameObject[] screens = new GameObject[3];
        for (int i = 0; i < screens.Length; i++) {
            screens[i] = Object("TutorialScreen" + (i + 1), handler.transform);
            Label("Page", screens[i].transform, "Tutorial " + (i + 1) + "/" + screens.Length);
        }
        Button("Next", screens[0].transform, handler.OnButtonPress);
        Button("Next", screens[1].transform, handler.OnButtonPress);
        InputField input = Add<InputField>("Name", screens[2].transform);
        Button confirm = Button("Confirm", screens[2].transform, handler.SetPlayerName);
        confirm.interactable = false;
        EndEdit[input] = handler.OnEditComplete;
        Set(handler, "nameConfirmButton", confirm);
        Set(handler, "DEMO_tutorialScreens", screens);
        Set(handler, "input", input);
    }
}
