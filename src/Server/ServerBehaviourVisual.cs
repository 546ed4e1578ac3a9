/*
 * Visual entry point that reads one offline progress input, plays it through the scene's
 * SingleStageFightBehaviour, and prints the JSON result before quitting. The input is read and
 * dispatched as in the headless server: from the editor test asset or the first command-line
 * argument, as the word test, a file path or JSON. After the calculator is wired, Calculate is
 * delayed and retried until the fight view has its data provider. Only then does Update start
 * stepping the calculator once per frame.
 */
using DalleMex.Game;
using DalleMex.Presentation;
using TMPro;
using UnityEngine;
using DalleMex.Common;
using Newtonsoft.Json;
using UnityEngine.Rendering;
using DG.Tweening;
using System;
using System.IO;

namespace DalleMex.Server
{
    using DalleMex.FightCore;
    using UnityEngine.U2D;

    public class ServerBehaviourVisual : PixelUnityBehavior<GameContext>
    {
        public SingleStageFightBehaviour FightBehaviour;
        
        public TextMeshProUGUI Text;
        public TextAsset TestInput;
        

        private ServerLogger _logger;
        private ServerInputProcessor _inputProcessor;
        private DalleMex.Presentation.FightUtils _fightUtils;
        private IServerFightCalculator _calculator;
        private DateTime _startTime;
        /// <summary>
        /// Set only after Calculate has actually run, so Update never steps a calculator that has
        /// not been set up.
        /// </summary>
        private bool _isRunning;

        private void Awake()
        {
            Init();
            Application.logMessageReceived += ApplicationOnLogMessageReceived;
            
            var serverInputString = GetCommandLineInput();
            _startTime = DateTime.UtcNow;
            DelayedCall.To(() =>
            {
                HandleInputString(serverInputString);
            }, 0.01f);
        }
        
        private void ApplicationOnLogMessageReceived(string condition, string stacktrace, LogType type)
        {
            // Any logged exception or failed assert quits the application instead of letting the
            // run continue.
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
            _inputProcessor = new ServerInputProcessor(serverInput, _logger, Context);
            _calculator = _inputProcessor.GetFightCalculator();
            _calculator.SetLogger(_logger);
            _calculator.SetGameContext(Context);
            _calculator.SetFightBehaviour(FightBehaviour);
            
            // The first attempt at Calculate comes after a delay of 1 through DelayedCall.
            DelayedCall.To(Calculate, 1f);
        }

        private void Calculate()
        {
            // The fight view has its data only once the presentation context has started.
            if (FightBehaviour.FightViewDataProvider == null)
            {
                // Retries every 0.1 until the provider appears, with no limit on attempts.
                DelayedCall.To(Calculate, 0.1f);
                return;
            }
            _isRunning = true;
            _calculator.Calculate();
        }
        
        private void Update()
        {
            if (_calculator != null && !_calculator.IsFinished && _isRunning)
            {
                // One step per frame; the visual calculator's Update only ticks the running fight.
                _calculator.Update();
                if (_calculator.IsFinished)
                {
                    Finish();  
                }
            }
        }

        private void Finish()
        {
            _isRunning = false;
            var result = _calculator.GetResult();
            // The result is printed between marker lines on standard output before quitting.
            System.Console.WriteLine("###################" + result + "###################");

            Application.Quit();
        }

    }
}
