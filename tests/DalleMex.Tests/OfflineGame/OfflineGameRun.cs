using System;
using System.Collections.Generic;
using System.IO;
using DalleMex.CatsApplication;
using DalleMex.Common;
using DalleMex.Game;
using DalleMex.Libraries.Backend;
using DalleMex.Presentation;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace DalleMex.Tests.OfflineGame
{
    /// <summary>
    /// The offline game (preset Local) started in-process as the player starts it: the Resources
    /// copied with the preset written in, the scenes registered, scene 0 loaded and frames run.
    /// </summary>
    internal sealed class OfflineGameRun : IDisposable
    {
        public readonly List<string> Exceptions = new List<string>();
        public PresentationContext Presentation;

        public OfflineGameRun(string persistentDataPath = null)
        {
            string folder = Directory.CreateTempSubdirectory("dallemex").FullName;
            Application.persistentDataPath = persistentDataPath ?? Path.Combine(folder, "PersistentData");
            Directory.CreateDirectory(Application.persistentDataPath);
            Resources.Root = Path.Combine(folder, "Resources");
            Player.CopyResources(Resources.Root, "Local");
            Application.logMessageReceived += OnLog;
            EndApplication();
            Program.RegisterScenes();
            SceneManager.LoadScene(0);
            // The load is done on the next frame; the scenes of an earlier run go with it.
            Runtime.Step(1f / 30f);
            _probe = new GameObject("Probe").AddComponent<PixelUnityBehavior<PresentationContext>>();
        }

        /// <summary>A behaviour of the presentation, as every screen is: it is given the current context.</summary>
        private readonly PixelUnityBehavior<PresentationContext> _probe;

        /// <summary>A new player who picked the "rich" start profile, with the contexts started.</summary>
        public static OfflineGameRun Rich()
        {
            var run = new OfflineGameRun();
            run.RunStart();
            run.Pick("rich");
            return run;
        }

        public long Currency(GameCurrency currency) => Game.CurrencyModel.GetCurrencyAmount(currency);

        public List<HeroData> Heroes(string defId) => Game.HeroModel.PlayerHeroes.FindAll(h => h.DefId == defId);

        public GameContext Game => (GameContext) Presentation.GameContext;

        public JObject Saved => JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "progress.json")));

        /// <summary>The saved block of one progress model.</summary>
        public JToken SavedModel(string id)
        {
            foreach (JToken envelope in Saved["data"])
            {
                if ((string) envelope["Type"] == id)
                {
                    return envelope["Data"];
                }
            }
            return null;
        }

        /// <summary>
        /// A screen's tab with its list, as the screen's prefab holds it: the references that no file
        /// here fills get the stand-in's placeholders.
        /// </summary>
        public T Tab<T>() where T : TabBehaviour
        {
            string name = typeof(T).Name;
            File.WriteAllText(Path.Combine(Resources.Root, name + ".prefab"), new JObject
            {
                ["name"] = name,
                ["components"] = new JArray(typeof(LoopVerticalScrollRect).FullName, typeof(LoopScrollModel).FullName, typeof(T).FullName)
            }.ToString());
            T tab = UnityEngine.Object.Instantiate(Resources.Load<T>(name));
            _tabs.Add(tab.gameObject);
            return tab;
        }

        private readonly List<GameObject> _tabs = new List<GameObject>();

        public StartSelectorBehaviour Selector => UnityEngine.Object.FindObjectOfType<StartSelectorBehaviour>();

        /// <summary>Runs frames until the contexts are started or a new player's start selector is up.</summary>
        public void RunStart()
        {
            Step(() => Started || (Selector != null && Selector.Container.childCount > 0));
        }

        /// <summary>A click on the selector's button of that start profile.</summary>
        public void Pick(string startId)
        {
            Selector.Container.Find(startId).GetComponent<Button>().onClick.Invoke();
            Step(() => Started);
        }

        /// <summary>The tutorial manager is the last thing that the presentation context's start makes.</summary>
        public bool Started
        {
            get
            {
                Presentation = _probe.Context;
                return Presentation != null && Presentation.TutorialManager != null;
            }
        }

        public void Step(Func<bool> until, int frames = 600)
        {
            for (int frame = 0; frame < frames && !until(); frame++)
            {
                Runtime.Step(1f / 30f);
            }
            Assert.True(until(), "the game did not get there; exceptions: " + string.Join("\n", Exceptions));
        }

        /// <summary>
        /// Runs one command as the screens do; gives the names of the events it logged, or null
        /// when the command failed. Offline the game's network processor only hands the output to
        /// the dummy backend, so a recorder in its place sees what would be sent.
        /// </summary>
        public List<string> Process(ICommandInputData input)
        {
            var recorder = new Recorder();
            Game.CommandProcessor.InjectNetworkProcessor(recorder);
            Game.CommandProcessor.Process(input);
            return recorder.Events;
        }

        private sealed class Recorder : INetworkCommandProcessor
        {
            public List<string> Events;

            public void Process(ICommandInputData inputData, ICommandOutputData outputData, bool sendAsap = false)
            {
                Events = ((CommandOutputData) outputData).Events?.ConvertAll(e => e.EventName) ?? new List<string>();
            }
        }

        public void Dispose()
        {
            // One more frame first: the loads that the screens started on the last one end while
            // the game that asked for them is still there.
            Runtime.Step(1f / 30f);
            Application.logMessageReceived -= OnLog;
            // The tabs go with the application they registered with, not with the next run's scene load.
            _tabs.ForEach(tab => UnityEngine.Object.DestroyImmediate(tab));
            EndApplication();
        }

        /// <summary>As ApplicationRestart does: the root object ends, and its application with it.</summary>
        private static void EndApplication()
        {
            if (ApplicationContextComponent.RootBehaviour != null)
            {
                UnityEngine.Object.DestroyImmediate(ApplicationContextComponent.RootBehaviour.gameObject);
            }
            ApplicationContextComponent.RootBehaviour = null;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                Exceptions.Add(condition + "\n" + stackTrace);
            }
        }
    }
}
