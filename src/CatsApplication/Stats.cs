/*
 * Debug overlay that measures frame rate, stage load time and memory, and shows them in a
 * TextMeshPro label or, when none is assigned, through OnGUI. Init registers event handlers and
 * hides the object until a start id arrives. Start opens the Preloader stage, and the main-scene
 * event calls Stop, which freezes that stage's end time. Every update interval, UpdateStats
 * computes the frame rate, flashes three LED images for a garbage collection, slow logic or slow
 * rendering, and rebuilds the text while stats are toggled on. A test mode adds artificial
 * allocations and CPU load every frame.
 */
namespace DalleMex.CatsApplication
{
    using System.Collections.Generic;
    using System.Text;
    using Common;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public partial class Stats : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Static, so it stays false for every later instance once a Preloader stage has started.
        /// </summary>
        private static bool firstTime = true;

        /// <summary>
        /// Start and end realtimeSinceStartup values per stage; their difference gives the
        /// displayed load time.
        /// </summary>
        private Dictionary<Stage, float> startTimes;
        private Dictionary<Stage, float> endTimes;
        private readonly float updateInterval = 1.0f;

        private Stage currentStage;
        private EventAggregator EventAggregator;

        /// <summary>
        /// Frames counted since lastInterval; reset after each measurement.
        /// </summary>
        private float frames;
        private float framesavtick;
        private float framesav;
        private float lastInterval;

        /// <summary>
        /// Rebuilt in place once per interval instead of allocating a new string builder each time.
        /// </summary>
        private StringBuilder tx;
        private GUIStyle style;
        private Rect rect;

        private float lastGarbageCollectionTime;

        private bool statsEnabled = false;

        public TextMeshProUGUI StatsText;

        public GameObject StatsPanel;
        public GameObject LedPanel;
        public Image Led1Image;
        public Image Led2Image;
        public Image Led3Image;

        /// <summary>
        /// Set by the GC event and consumed by the next interval tick, which flashes LED 1 red.
        /// </summary>
        private bool wasGC = false;

        private float lastTestUpdate = 0f;
        private bool testing = false;
        /// <summary>
        /// Cleared by Stop so ShowInfo no longer moves the current stage's end time forward.
        /// </summary>
        private bool Active = true;

        private DG.Tweening.Tweener image1Tweener;
        private DG.Tweening.Tweener image2Tweener;
        private DG.Tweening.Tweener image3Tweener;

        private MainContext _mainContext;
        #endregion

        #region Enums
        public enum Stage
        {
            None = 0,
            Preloader = 1,
            MainScene = 2
        }
        #endregion

        #region Methods
        public void Init(EventAggregator eventAggregator, MainContext mainContext)
        {
            this._mainContext = mainContext;
            this.EventAggregator = eventAggregator;
            this.EventAggregator.Register<MainSceneStartedEvent>(this.OnMainSceneStarted, HandlerPriority.NORMAL);
            this.EventAggregator.Register<OpenRequestedEvent>(this.OnOpenRequested, HandlerPriority.NORMAL);
            this.EventAggregator.Register<GCMonitor.GarbageCollectedEvent>(this.OnGarbageCollection, HandlerPriority.NORMAL);

            // default hidden
            this.gameObject.SetActive(false);

            this.EventAggregator.RegisterOnce<ApplicationFlow.StartIdObtainedEvent>(this.OnStartIdObtained, HandlerPriority.NORMAL);
        }

        private void OnDestroy()
        {
            if (this.EventAggregator != null)
            {
                this.EventAggregator.Unregister<ApplicationFlow.PreloaderBehaviourStartedEvent>(this.OnStartHandler);
                this.EventAggregator.Unregister<MainSceneStartedEvent>(this.OnMainSceneStarted);
                this.EventAggregator.Unregister<OpenRequestedEvent>(this.OnOpenRequested);
                this.EventAggregator.Unregister<GCMonitor.GarbageCollectedEvent>(this.OnGarbageCollection);
                this.EventAggregator.Unregister<ApplicationFlow.StartIdObtainedEvent>(this.OnStartIdObtained);
            }
        }

        public void OnStartIdObtained(ApplicationFlow.StartIdObtainedEvent evt)
        {
            this.EnableByStartId(evt.StartId);
        }

        private void EnableByStartId(int startId)
        {
            // A start id of 1 keeps the overlay hidden; any other value shows it.
            this.gameObject.SetActive(startId == 1 ? false : true);
        }

        private void OnGarbageCollection(GCMonitor.GarbageCollectedEvent evt)
        {
            this.lastGarbageCollectionTime = Time.realtimeSinceStartup;
            this.wasGC = true;
        }

        private void Start()
        {
            int w = Screen.width;
            int h = Screen.height;

            // Position and size scale with the screen using integer division. Example for
            // 1920x1080: x = 128, y = 27, width = 1920, height = 21.
            this.rect = new Rect((float)(w / 15), (float)(h / 40), (float)w, (float)(h * 2 / 100));
            this.style = new GUIStyle();
            this.style.alignment = TextAnchor.UpperLeft;
            // Font size is a sixtieth of the screen height, e.g. 18 at 1080.
            this.style.fontSize = (int)(h / 60);
            this.style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            
            this.StartCounting(Stage.Preloader);

            this.frames = 0;
            this.framesav = 0;
            // Setting lastInterval one interval back makes the first UpdateStats tick produce a
            // measurement immediately.
            this.lastInterval = Time.realtimeSinceStartup - this.updateInterval;
            this.tx = new StringBuilder();
            this.tx.Capacity = 200;

            if (this.StatsPanel != null)
            {
                this.StatsPanel.gameObject.SetActive(this.statsEnabled);
            }
            
        }

        private void MakeSomeGarbage(int memoryInMegaBytes)
        {
            // Used in test mode to raise memory use. The target counts a megabyte as 1,000,000
            // bytes, while the log below divides by 1024*1024. Example: 10 means looping until
            // growth exceeds 10,000,000 bytes.
            int memoryToCreateInMBytes = System.Convert.ToInt32(memoryInMegaBytes);
            long beforeMemory = System.GC.GetTotalMemory(false);
            long afterMemory = System.GC.GetTotalMemory(false);
            // Starting at zero guarantees the loop runs at least once.
            afterMemory = 0;

            long memoryToAllocateInBytes = System.Convert.ToInt64(memoryToCreateInMBytes) * 1 * 1000 * 1000;

            List<System.Xml.XmlNode> items = new List<System.Xml.XmlNode>();

            while (afterMemory <= memoryToAllocateInBytes)
            {
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();

                for (int i = 0; i < 10000; ++i)
                {
                    System.Xml.XmlNode node = xml.CreateNode(System.Xml.XmlNodeType.Element, "hello", string.Empty);
                    // Every node is kept in items, so allocations stay reachable until the method
                    // returns and the measured growth accumulates across passes.
                    items.Add(node);
                }

                afterMemory = System.GC.GetTotalMemory(false) - beforeMemory;
            }

            Log.Debug("Memory Usage:" + System.Convert.ToString((System.GC.GetTotalMemory(false) / (1024 * 1024))) + "MB");
        }

        private int Fac(int n)
        {
            if (n > 1)
                return n * Fac(n - 1);
            else
                return 1;
        }

        /// <summary>
        /// CPU load for test mode: 300 recursive Fac(20000) calls per frame.
        /// </summary>
        private void FakeLoad()
        {
            for (int i = 0; i < 300; i++)
                Fac(20000);
        }

        private void Update()
        {
            this.UpdateStats();

            if (this.testing)
            {
                // A zero lastTestUpdate means no allocation has happened yet; after that,
                // allocations repeat at most every 5 seconds.
                if (this.lastTestUpdate == 0 || Time.realtimeSinceStartup - this.lastTestUpdate > 5.0f)
                {
                    this.lastTestUpdate = Time.realtimeSinceStartup;
                    this.MakeSomeGarbage(10);
                }

                this.FakeLoad();
            }

            if (this.StatsText != null)
            {
                this.ShowInfo();
            } 
        }

        void UpdateStats()
        {
            // Measure average frames per second
            this.frames++;
            float time = Time.realtimeSinceStartup;
            // Measures only after more than updateInterval (1 s) has passed. Example: 58 frames
            // over 1.02 s gives f of about 56.86 FPS.
            if (time > this.lastInterval + this.updateInterval)
            {
                float dt = time - this.lastInterval;
                float f = this.frames / dt;
                this.framesavtick += 1;
                this.framesav += f;

                if (this.wasGC)
                {
                    this.wasGC = false;

                    // Any running fade is killed before the colour is set, so the old tween can't
                    // override the new flash. LED 1 turns red and fades to white over 5 s.
                    if (this.image1Tweener != null)
                    {
                        this.image1Tweener.Kill();
                    }

                    this.Led1Image.color = new Color32(255, 0, 0, 255);
                    this.image1Tweener = this.Led1Image.DOColor(Color.white, 5.0f);
                }

                // Durations are in seconds (they are shown times 1000 as ms), so this fires above
                // 6 ms. LED 2 flashes blue for logic and LED 3 flashes cyan for rendering, each
                // fading back over 1 s.
                if (GameLogicEndScript.duration > 6.0 / 1000.0)
                {
                    if (this.image2Tweener != null)
                    {
                        this.image2Tweener.Kill();
                    }
                    
                    this.Led2Image.color = new Color32(0, 0, 255, 255);
                    this.image2Tweener = this.Led2Image.DOColor(Color.white, 1.0f);
                }

                if (SceneRenderingEndScript.duration > 6.0 / 1000.0)
                {
                    if (this.image3Tweener != null)
                    {
                        this.image3Tweener.Kill();
                    }

                    this.Led3Image.color = new Color32(0, 255, 255, 255);
                    this.image3Tweener = this.Led3Image.DOColor(Color.white, 1.0f);
                }

                if (this.statsEnabled)
                {
                    // Setting Length to 0 clears the builder but keeps its capacity.
                    tx.Length = 0;

                    float activeStageDuration = 0.0f;

                    if (this.startTimes.ContainsKey(this.currentStage))
                    {
                        // While the stage is active, ShowInfo keeps moving the end time forward,
                        // so this value grows. After Stop it stays fixed at the stage's total load
                        // time.
                        activeStageDuration = (this.endTimes[this.currentStage] - this.startTimes[this.currentStage]) * 1000;
                    }

                    // Format arguments are not in display order: {4} is the sum of logic and
                    // render time, shown before {2} and {3}.
                    tx.AppendFormat("Load Time: {0} ms\nCurrent FPS: {1}\nDuration: {4}ms     Logic: {2}ms     Render: {3}ms\n", activeStageDuration.ToString("F2"), f.ToString("F2"), (GameLogicEndScript.duration * 1000.0f).ToString("F2"), (SceneRenderingEndScript.duration * 1000.0f).ToString("F2"), ((GameLogicEndScript.duration + SceneRenderingEndScript.duration) * 1000.0f).ToString("F2"))
                       .AppendFormat("GC.GetTotalMemory: {0}MB\nGC last time: {1}", System.GC.GetTotalMemory(false) / (1024 * 1024), this.lastGarbageCollectionTime.ToString("F2"));
                }
                
                this.frames = 0;
                this.lastInterval = time;
            }
        }

        /// <summary>
        /// OnGUI draws only when no TextMeshPro label is assigned; otherwise Update calls ShowInfo.
        /// </summary>
        void OnGUI()
        {
            if (this.StatsText == null)
            {
                this.ShowInfo();
            }
        }

        void ShowInfo()
        {
            if (this.statsEnabled)
            {
                // if none stage selected, not showing stats
                if (this.currentStage == Stage.None)
                {
                    return;
                }

                // update end time only when active
                if (this.Active && this.endTimes.ContainsKey(this.currentStage))
                {
                    this.endTimes[this.currentStage] = Time.realtimeSinceStartup;
                }

                string txt = string.Empty;
                if (this.tx != null)
                {
                    txt = this.tx.ToString();
                }

                if (this.StatsText == null)
                {
                    GUI.Label(this.rect, txt, this.style);
                }
                else
                {
                    this.StatsText.text = txt;
                }
            }
        }

        /// <summary>
        /// Unregisters itself before stopping, so a later event of this type does not stop the
        /// overlay again.
        /// </summary>
        private void OnStartHandler(ApplicationFlow.PreloaderBehaviourStartedEvent evt)
        {
            this.EventAggregator.Unregister<ApplicationFlow.PreloaderBehaviourStartedEvent>(this.OnStartHandler);
            this.Stop();
        }

        private void OnMainSceneStarted(MainSceneStartedEvent evt)
        {
            this.EventAggregator.Unregister<MainSceneStartedEvent>(this.OnMainSceneStarted);
            this.Stop();
        }

        public void Stop()
        {
            // Only an active overlay records an end time. Moving lastInterval back forces a fresh
            // measurement on the next frame.
            if (this.gameObject.activeSelf)
            {
                this.endTimes[this.currentStage] = Time.realtimeSinceStartup;
                this.Active = false;
                this.lastInterval = Time.realtimeSinceStartup - this.updateInterval;
            }
        }

        public void StartCounting(Stage stage)
        {
            if (this.startTimes == null)
            {
                this.startTimes = new Dictionary<Stage, float>();
            }

            if (this.endTimes == null)
            {
                this.endTimes = new Dictionary<Stage, float>();
            }

            // first time corrections
            this.startTimes.Add(stage, stage == Stage.Preloader && firstTime ? 0 : Time.realtimeSinceStartup);
            
            if (stage == Stage.Preloader)
            {
                firstTime = false;
                this.lastInterval = Time.realtimeSinceStartup - this.updateInterval;
            }

            // The end time starts equal to the start, so the stage duration begins at zero, except
            // for the first Preloader stage.
            this.endTimes.Add(stage, Time.realtimeSinceStartup);
            this.currentStage = stage;
        }

        private void OnOpenRequested(OpenRequestedEvent evt)
        {
            this.statsEnabled = !this.statsEnabled;

            if (this.StatsPanel != null)
            {
                // Forces the next frame to rebuild the text, so opening the panel shows current
                // values at once.
                this.lastInterval = Time.realtimeSinceStartup - this.updateInterval;

                this.StatsPanel.gameObject.SetActive(this.statsEnabled);
            }
        }

        public void OnTestButton()
        {
            this.testing = !this.testing;
        }
        #endregion
    }
}
