/*
 * Headless entry point that reads one input, runs the matching fight calculator, and prints its
 * result before quitting. Awake sets up the logger and fight utilities, makes any logged exception
 * or failed assert quit the application, and schedules the input handling through DelayedCall. The
 * input may be the word test, a path to a .txt or .json file, or offline progress JSON. JSON goes
 * through ServerInputProcessor, which fills the game models and supplies the calculator that
 * Update then steps until it finishes.
 */
using System;
using DG.Tweening;
using DalleMex.Common;
using DalleMex.Game;
using Newtonsoft.Json;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using System.IO;

namespace DalleMex.Server
{
    public class ServerBehaviour : PixelUnityBehavior<GameContext>
    {
        private void Awake()
        {
            Init();
            Application.logMessageReceived += ApplicationOnLogMessageReceived;
            
            var serverInputString = GetCommandLineInput();
            // The start time is taken before the delayed handling, so "Finished in" includes the
            // delay and all the processing.
            _startTime = DateTime.UtcNow;
            DelayedCall.To(() =>
            {
                HandleInputString(serverInputString);
            }, 0.01f);
        }
        
        private void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType type)
        {
            if(type == LogType.Exception || type == LogType.Assert){
                Application.Quit();
            }
        }

        private void Init()
        {
            _logger = new ServerLogger();
            _logger.AddScreenText(Text);
            _fightUtils = new DalleMex.Presentation.FightUtils(Context);
        }

        private string GetCommandLineInput()
        {
            var commandLineArgs = System.Environment.GetCommandLineArgs();
            // The editor uses the TestInput asset. Elsewhere the first argument after the
            // executable path is used, or an empty string when no argument is given.
            var serverInputString = Application.isEditor ? TestInput.text : (commandLineArgs.Length > 1 ? commandLineArgs[1] : string.Empty);
  
            return serverInputString;
        }

        private void HandleInputString(string serverInputString)
        {
            if (string.IsNullOrEmpty(serverInputString))
            {
                _logger.Log($"Wrong input: {serverInputString}");
            }
            else if (serverInputString == "test")
            {
                _logger.Log($"test ok");
            }
            else if (serverInputString.EndsWith(".txt") || serverInputString.EndsWith(".json"))
            {
                // The file contents are handled like a direct argument, so a file may itself hold
                // a path or the word test.
                serverInputString = File.ReadAllText(serverInputString);
                HandleInputString(serverInputString);
            }
            else
            {
                var serverInput = JsonConvert.DeserializeObject<OfflineProgressServerInput>(serverInputString);
                ProcessInput(serverInput);
            }
        }

        private void ProcessInput(IServerInput serverInput)
        {
            // The processor fills the game models in its constructor, so the context holds the
            // input data before Calculate runs.
            _inputProcessor = new ServerInputProcessor(serverInput, _logger, Context);
            _calculator = _inputProcessor.GetFightCalculator();
            _calculator.SetLogger(_logger);
            _calculator.SetGameContext(Context);
            _calculator.Calculate();
        }

        private void Update()
        {
            if (_calculator != null && !_calculator.IsFinished)
            {
                // Runs up to ten calculator updates per frame. OfflineCampaignCalculator simulates
                // up to ten stages per update, so one frame can cover up to a hundred stages.
                for (int i = 0; i < StagesPerUpdate; i++)
                {
                    _calculator.Update();
                    if (_calculator.IsFinished)
                    {
                        Finish();
                        return;
                    }
                }
            }
        }

        private void Finish()
        {
            var result = _calculator.GetResult();
            // The result is wrapped in marker lines on standard output so it can be found in the
            // process output.
            Console.WriteLine("###################" + result + "###################");

            var timeText = DateTime.UtcNow - _startTime;
            Debug.Log("Finished in: " + timeText);

            timeText = DateTime.UtcNow - SplashBehaviour.StartDateTime;
            Debug.Log("Total time: " + timeText);
            
            Debug.Break();
            Application.Quit();
        }
        
        private const int StagesPerUpdate = 10;
        
        public TextMeshProUGUI Text;
        public TextAsset TestInput;
        
        private ServerLogger _logger;
        private ServerInputProcessor _inputProcessor;
        private FightUtils _fightUtils;
        private IServerFightCalculator _calculator;
        private DateTime _startTime;
    }
}
