// The host's part of the Unity player for this game: registers the root objects of the scenes that
// start a mode (no scene files exist), loads scene 0 and runs frames at a fixed 1/30 s of game time,
// as fast as it can, until the game quits or the frame limit (DALLEMEX_FRAMES, default 30000) is
// reached. The command line passes through: GetCommandLineArgs()[1] is the program's first argument.
// Exits with 1 when the game logged an exception.
using System;
using System.IO;
using DalleMex.AnimationViewer;
using DalleMex.CatsApplication;
using DalleMex.Presentation;
using DalleMex.Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        // Here the host assigns both paths: persistent data goes to a PersistentData folder beside
        // the executable, and dataPath is the executable's folder. In Unity both properties are
        // read-only, and the engine sets them for each platform.
        Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        Application.dataPath = AppContext.BaseDirectory;
        Directory.CreateDirectory(Application.persistentDataPath);

        bool exceptionLogged = false;
        Application.logMessageReceived += (condition, stackTrace, type) =>
        {
            if (type == LogType.Exception)
            {
                exceptionLogged = true;
                Console.Error.WriteLine(stackTrace);
            }
        };

        RegisterScenes();
        int frames = int.TryParse(Environment.GetEnvironmentVariable("DALLEMEX_FRAMES"), out int limit) ? limit : 30000;
        SceneManager.LoadScene(0);
        for (int frame = 0; frame < frames && !Application.QuitRequested; frame++)
        {
            Runtime.Step(FrameTime);
        }
        return exceptionLogged ? 1 : 0;
    }

    /// <summary>The root objects of the scenes that start a mode; SplashScene is scene 0.</summary>
    public static void RegisterScenes()
    {
        SceneManager.RegisterScene("SplashScene",
            new SceneObject("ApplicationContext", typeof(ApplicationContextComponent))
                .WithChildren(new SceneObject("Pools", typeof(PoolsBehaviour), typeof(CatsPool), typeof(FightEffectsPool), typeof(SkillViewPool),
                        typeof(ProjectileViewPool), typeof(WeaponViewPool), typeof(FlyingTextPool), typeof(DungeonMapStripPool))
                    .WithPrefabs("CatPrefabs", "Cats").WithPrefabs("WeaponViewPrefabs", "Weapons").WithPrefabs("FlyingTextPrefabs", "FlyingTexts")),
            new SceneObject("Splash", typeof(SplashBehaviour)));
        SceneManager.RegisterScene("PreloaderScene", new SceneObject("Preloader", typeof(PreloaderBehaviour)));
        SceneManager.RegisterScene("PreloaderSceneFast", new SceneObject("Preloader", typeof(PreloaderBehaviourFast)));
        SceneManager.RegisterScene("StartSelector",
            new SceneObject("StartSelector", typeof(StartSelectorBehaviour)).WithChildren(
                new SceneObject("StartButton", typeof(Button)).WithChildren(new SceneObject("Text", typeof(TextMeshProUGUI)))));
        SceneManager.RegisterScene("Server", new SceneObject("Server", typeof(ServerBehaviour)));
        SceneManager.RegisterScene("VisualOfflineProgress", new SceneObject("Server", typeof(ServerBehaviourVisual)).WithChildren(
            new SceneObject("Fight", typeof(SingleStageFightBehaviour)).WithChildren(
                new SceneObject("Units", typeof(UnitsComponent)), new SceneObject("FightComponent", typeof(FightComponent)),
                new SceneObject("Projectiles", typeof(ProjectilesComponent)), new SceneObject("Stage", typeof(StageComponent)),
                new SceneObject("FlyingTexts", typeof(FlyingTextComponent), typeof(FlyingTextsBehaviour)))));
        SceneManager.RegisterScene("Bot", new SceneObject("Bot", typeof(Bot)));
        SceneManager.RegisterScene("FightTest",
            new SceneObject("FightTest", typeof(TestFightBehaviour)).WithChildren(
                new SceneObject("Units", typeof(UnitsComponent)), new SceneObject("FightComponent", typeof(FightComponent)),
                new SceneObject("Projectiles", typeof(ProjectilesComponent)), new SceneObject("Stage", typeof(StageComponent)),
                new SceneObject("FlyingTexts", typeof(FlyingTextComponent), typeof(FlyingTextsBehaviour))));
        SceneManager.RegisterScene("AnimationViewer", new SceneObject("AnimationViewer", typeof(Canvas)).WithChildren(
            new SceneObject("CatsList", typeof(CatsList)), new SceneObject("WeaponsList", typeof(WeaponsList)),
            new SceneObject("SlotSelector", typeof(SlotSelector)).WithSceneList("HeroUiContainers").WithChildren(
                new SceneObject("Slot1", typeof(HeroUIContainer)), new SceneObject("Slot2", typeof(HeroUIContainer))),
            new SceneObject("ScalePanel", typeof(ScalePanel)).WithValue("StepSize", 0.1f), new SceneObject("AnimationPanel", typeof(AnimationPanel)),
            new SceneObject("CatsPool", typeof(CatsPool)).WithPrefabs("CatPrefabs", "Cats"),
            new SceneObject("WeaponViewPool", typeof(WeaponViewPool)).WithPrefabs("WeaponViewPrefabs", "Weapons")));
    }
}
