/*
 * Runs a batch of scripted fights one after another. Once the game context is ready, it loads
 * TestSettings.json from the folder above the data path, sets the speed, expands "All" or "N+"
 * into concrete test ids, and starts the first stage. When a stage finishes, every wave's
 * FightData is written as JSON into TestResults, the index moves on, and the next test is
 * scheduled half a second later. After the last test the application quits. The UI handlers pause
 * the fight, step it a fixed number of ticks, or change the time scale.
 */
using System.Collections;
using System.Collections.Generic;
using DalleMex.FightCore;
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;

namespace DalleMex.Presentation
{
    public class TestFightBehaviour : SingleStageFightBehaviour
    {
        /// <summary>
        /// If the settings file has not loaded after this many seconds, loading stops with an
        /// exception.
        /// </summary>
        private const int MaxWaitTime = 20; //seconds

        private int _currentTestId;
        private TestDefData _currentTestDefData;
        private TestSettings _testSettings;

        [Header("UI")] public TextMeshProUGUI TestLabel;
        private int _framesToPlay;


        public override void OnGameContextReady()
        {
            base.OnGameContextReady();

            StartCoroutine(LoadTestSettings());
        }

        public IEnumerator LoadTestSettings()
        {
            // Application.dataPath is the Assets folder in the editor or the Data folder in a
            // player, so /.. resolves to the folder above it.
            string path = Application.dataPath + "/../TestSettings.json";

            // WWW reads the local file asynchronously. The loop below checks isDone once per
            // frame.
            var www = new WWW("file://" + path);

            System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
            watch.Reset();
            watch.Start();

            while (!www.isDone)
            {
                if (watch.Elapsed.TotalSeconds >= MaxWaitTime)
                {
                    // An exception thrown inside a coroutine ends it, so OnTestSettingsLoaded is
                    // never reached.
                    throw new System.Exception("Unable to load: " + path);
                }

                yield return null;
            }

            watch.Stop();

            string jsonString = www.text;
            // JsonUtility fills the TimeScale and TestsToRun fields by matching field names in the
            // JSON.
            _testSettings = JsonUtility.FromJson<TestSettings>(jsonString);

            OnTestSettingsLoaded();
        }

        private void OnTestSettingsLoaded()
        {
            SetSpeed(_testSettings.TimeScale);

            AddAllTests();
            ActivateView();
            RunNextTest();
        }
        
        private void AddAllTests()
        {
            // Only a one-entry list is expanded; longer lists are used exactly as written. "All"
            // or "all" becomes every definition id in order. An entry such as "3+" becomes the ids
            // from list position 3 to the end, so with 10 definitions it selects positions 3 to 9,
            // which is 7 ids. Any other single entry is kept as one id.
            if (_testSettings.TestsToRun.Length == 1)
            {
                if (_testSettings.TestsToRun[0] == "All" || _testSettings.TestsToRun[0] == "all")
                {
                    List<TestDefData> definitions = DefinitionsModel.TestDefModel.GetData().Test;
                    _testSettings.TestsToRun = new string[definitions.Count];
                    for (int i = 0; i < definitions.Count; i++)
                    {
                        _testSettings.TestsToRun[i] = definitions[i].id;
                    }
                }
                else if (_testSettings.TestsToRun[_testSettings.TestsToRun.Length - 1].EndsWith("+"))
                {
                    // The number is a position in the definitions list, not an id. int.Parse
                    // throws on non-numeric text. A number larger than the definition count gives
                    // a negative array size, which throws.
                    int firstTestIndex = int.Parse(_testSettings.TestsToRun[_testSettings.TestsToRun.Length - 1].Replace("+",string.Empty));

                    List<TestDefData> definitions = DefinitionsModel.TestDefModel.GetData().Test;
                    _testSettings.TestsToRun = new string[definitions.Count - firstTestIndex];
                    for (int i = 0; i < _testSettings.TestsToRun.Length; i++)
                    {
                        _testSettings.TestsToRun[i] = definitions[firstTestIndex + i].id;
                    }
                }
            }
        }
        private void RunNextTest()
        {
            // _currentTestId is a position in TestsToRun. Once it runs past the end, the
            // application quits.
            if (_currentTestId < _testSettings.TestsToRun.Length)
            {
                _currentTestDefData = DefinitionsModel.TestDefModel.GetDefinition(_testSettings.TestsToRun[_currentTestId]);

                TestLabel.text = "Test: " + _currentTestDefData.id;

                // The third argument is 0 for the hero team and 1 for every enemy team.
                FightTeam heroFightTeam = FightUtils.GetFightTeam(_currentTestDefData.HeroIds, _currentTestDefData.heroes_level, 0, _currentTestDefData.heroes_stars);
                FightTeam enemyFightTeam = FightUtils.GetFightTeam(_currentTestDefData.EnemyIds, _currentTestDefData.enemies_level, 1, _currentTestDefData.enemies_stars);
                // Extra waves are built as separate teams, and only the first squad of each is
                // appended to the main enemy team.
                if(_currentTestDefData.EnemyIds2.Length > 0)
                {
                    FightTeam enemyFightTeam2 = FightUtils.GetFightTeam(_currentTestDefData.EnemyIds2, _currentTestDefData.enemies_level, 1, _currentTestDefData.enemies_stars);
                    enemyFightTeam.Squads.Add(enemyFightTeam2.Squads[0]);
                }

                if (_currentTestDefData.EnemyIds3.Length > 0)
                {
                    FightTeam enemyFightTeam3 = FightUtils.GetFightTeam(_currentTestDefData.EnemyIds3, _currentTestDefData.enemies_level, 1, _currentTestDefData.enemies_stars);
                    enemyFightTeam.Squads.Add(enemyFightTeam3.Squads[0]);
                }

                // The test's seed is stored on the shared provider before the stage starts.
                FightViewDataProvider.FightSeed = _currentTestDefData.random_seed;
                StartStage(_currentTestDefData.id, _currentTestDefData.BackgroundIds, heroFightTeam, enemyFightTeam, _currentTestDefData.fight_offset);
            }
            else
            {
                // Application.Quit has no effect in the editor, so the run just stops there.
                Application.Quit();
            }
        }
        
        protected override void OnStageFinished(StageEndedEvent evt)
        {
            base.OnStageFinished(evt);

            // Writes one file per entry in FightDatas, using the entry's index as the wave number
            // in the file name.
            for (int i = 0; i < FightViewDataProvider.FightDatas.Count; i++)
            {
                SaveFightResult(FightViewDataProvider.FightDatas[i],i);
            }
             
            _currentTestId++;
            // The next test is scheduled 0.5 s later rather than started from inside the
            // stage-finished callback.
            DelayedCall.To(RunNextTest, 0.5f);
        }

        private void SaveFightResult(FightData fightData, int wave)
        {
            // For example, test 12, wave 1 writes TestResults/12_1.json next to the data folder.
            // The TestResults folder must already exist, because File.Create does not create
            // directories.
            string path = Application.dataPath + "/../TestResults/" + _currentTestDefData.id + "_" + wave + ".json";
            string json = JsonUtility.ToJson(fightData);

            if (!System.IO.File.Exists(path))
            {
                // File.Create returns an open stream. Disposing it releases the file before
                // WriteAllText writes to it.
                System.IO.File.Create(path).Dispose();
            }
            System.IO.File.WriteAllText(path, json);
        }
        
        // UI events

        public void OnPauseClicked()
        {
            Pause();
        }

        public void OnPlayClicked()
        {
            Unpause();
        }

        public void OnPlay1Clicked()
        {
            // Tick counts this value down and pauses again when it reaches zero.
            _framesToPlay = 1;
            Unpause();
        }

        public void OnPlay10Clicked()
        {
            _framesToPlay = 10;
            Unpause();
        }

        public void NormalSpeedClicked()
        {
            // Returns while the simulation is paused, so this button only resets the speed of a
            // running fight.
            if (FightViewDataProvider.IsFightSimulationPaused)
                return;

            FightViewDataProvider.IsFightSimulationPaused = false;
            SetSpeed(1f);
        }

        public void SpeedUpClicked()
        {
            // Each press doubles the current TimeScale, for example 1 to 2 to 4. SlowDownClicked
            // halves it in the same way.
            SetSpeed(TimeScale * 2f);
        }

        public void SlowDownClicked()
        {
            SetSpeed(TimeScale / 2f);
        }

        public void SnailSpeedClicked()
        {
            SetSpeed(0.1f);
        }

        public void TurboSpeedClicked()
        {
            SetSpeed(10f);
        }

        public override void Tick()
        {
            base.Tick();

            // After OnPlay10Clicked, ten ticks run and the tenth one pauses the fight. A value of
            // zero means the fight runs freely.
            if (_framesToPlay > 0)
            {
                _framesToPlay--;

                if (_framesToPlay == 0)
                    Pause();
            }
        }
    }
}
