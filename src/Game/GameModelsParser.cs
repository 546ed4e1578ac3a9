/*
 * Turns saved progress JSON into per-key session data and back again. On load, ParseFromJson
 * deserializes a ModelsEnvelope and hands each ProgressModelEnvelope's Key and data to
 * ModelsStore.Load. Envelopes from InitialDataParser's InitialDataParsed event take the same path,
 * until a ProgressLoadedEvent detaches that handler. On save, GetProgressEnvelope walks
 * GameContext.GameModels, refreshes each model's own envelope with ModelsStore.ExportData for its
 * key, and GetJsonData serializes the result. Dispose removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DalleMex.CatsApplication;
using DalleMex.CatsApplication.ApplicationFlow;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.Game
{
    [Serializable]
    public class ModelsEnvelope
    {
        /// <summary>
        /// Progress envelopes to load or save; when built for saving, it holds one entry per game
        /// model that has an envelope.
        /// </summary>
        public List<ProgressModelEnvelope> data;
    }

    public class GameModelsParser : IDisposable
    {
        private readonly InitialDataParser _initialDataParser;
        private readonly ModelsStore _gameModelsStore;
        private readonly IJsonParser _jsonParserPolymorph;
        private readonly GameContext _gameContext;
        private readonly EventAggregator _mainEventAggregator;

        /// <summary>
        /// Subscribes to InitialDataParsed at once, so envelopes parsed before progress is loaded
        /// still reach the store; OnProgressLoaded or Dispose ends the subscription, whichever runs
        /// first.
        /// </summary>
        public GameModelsParser(
            EventAggregator mainEventAggregator,
            GameContext gameContext,
            ModelsStore gameModelsStore,
            InitialDataParser initialDataParser,
            IJsonParser jsonParserPolymorph)
        {
            _gameContext = gameContext;
            _gameModelsStore = gameModelsStore;
            _jsonParserPolymorph = jsonParserPolymorph;
            _initialDataParser = initialDataParser;
            _initialDataParser.InitialDataParsed += OnInitialDataParsedHandler;
            _mainEventAggregator = mainEventAggregator;
            _mainEventAggregator.RegisterOnce<ProgressLoadedEvent>(OnProgressLoaded, HandlerPriority.Normal);
        }

        /// <summary>
        /// Only entries that are ProgressModelEnvelope are loaded and other envelope kinds are
        /// skipped; unlike the list overload, an exception from one entry here stops the rest of
        /// the loop.
        /// </summary>
        private void OnInitialDataParsedHandler(object sender, DataParsedEventArgs e)
        {
            foreach (var envelope in e.Data)
            {
                ProgressModelEnvelope progressModelEnvelope = envelope as ProgressModelEnvelope;
                if (progressModelEnvelope != null)
                {
                    InitProgress(progressModelEnvelope);
                }
            }
        }

        /// <summary>
        /// Deserializes the same text repeat times and keeps the last result; with repeat of 0 or
        /// less the loop does not run, data stays null and nothing is loaded.
        /// </summary>
        public void ParseFromJson(string progressJson, int repeat = 1)
        {
            // An empty string counts as no saved progress and loads nothing; a null string is not
            // equal to string.Empty and goes to the deserializer.
            if (progressJson != string.Empty)
            {
                ModelsEnvelope data = null;
                
                try
                {
                    for (int i = 1; i <= repeat; i++)
                    {
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        data = _jsonParserPolymorph.DeserializeObject<ModelsEnvelope>(progressJson);
                        stopwatch.Stop();
                    }
                }
                catch (Exception e)
                {
                    // The whole JSON is logged; if a later repeat fails after an earlier one
                    // succeeded, data keeps the earlier result and is still loaded below.
                    Log.Error("ParseFromJson error: " + e.Message + " => " + progressJson);
                }

                if(data != null)
                {
                    try
                    {
                        // Load errors are logged per envelope, so envelopes after a failing one
                        // are still loaded.
                        InitProgress(data.data);
                    }
                    catch (Exception e)
                    {
                        Log.Error("InitProgress error: " + e.Message);
                    }
                }
            }
            else
            {
                // The cast picks the list overload, because a bare null would be ambiguous between
                // the two InitProgress overloads; a null list loads nothing.
                InitProgress((List<ProgressModelEnvelope>) null);
            }
        }

        public string GetJsonData()
        {
            return _jsonParserPolymorph.SerializeObject(GetProgressEnvelope());
        }

        /// <summary>
        /// Builds a new list on each call but adds the models' own envelope objects, so each call
        /// overwrites their data through SetData.
        /// </summary>
        public ModelsEnvelope GetProgressEnvelope()
        {
            ModelsEnvelope modelsEnvelope = new ModelsEnvelope();
            List<ProgressModelEnvelope> gameModelsEnvelopesList = new List<ProgressModelEnvelope>();

            foreach (GameModel gameModel in _gameContext.GameModels)
            {
                FillEnvelope(gameModel, gameModelsEnvelopesList);
            }

            modelsEnvelope.data = gameModelsEnvelopesList;

            return modelsEnvelope;
        }

        private void FillEnvelope(GameModel gameModel, List<ProgressModelEnvelope> modelsEnvelopesList)
        {
            // A model whose envelope is null is left out of the saved JSON.
            var progressModelEnvelope = gameModel._progressModelEnvelope;
            if (progressModelEnvelope != null)
            {
                // Pulls the current session data for this key from the store before the envelope
                // is serialized.
                progressModelEnvelope.SetData(_gameModelsStore.ExportData(progressModelEnvelope.Key));
                modelsEnvelopesList.Add(progressModelEnvelope);
            }
        }

        /// <summary>
        /// A null list is a no-op.
        /// </summary>
        private void InitProgress(List<ProgressModelEnvelope> data)
        {
            if (data != null)
            {
                foreach (ProgressModelEnvelope gameModelEnvelope in data)
                {
                    try
                    {
                        InitProgress(gameModelEnvelope);
                    }
                    catch (Exception e)
                    {
                        Log.Error("InitProgress error: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Null entries are skipped; otherwise the envelope's Key picks the session model that
        /// receives GetData's result.
        /// </summary>
        private void InitProgress(ProgressModelEnvelope model)
        {
            if (model != null)
            {
                _gameModelsStore.Load(model.Key, model.GetData());
            }
        }

        /// <summary>
        /// After progress is loaded, envelopes from InitialDataParser are no longer applied to the
        /// store.
        /// </summary>
        private void OnProgressLoaded(ProgressLoadedEvent evt)
        {
            _initialDataParser.InitialDataParsed -= OnInitialDataParsedHandler;
        }

        /// <summary>
        /// Removing the event handler again after OnProgressLoaded has already removed it has no
        /// effect.
        /// </summary>
        public void Dispose()
        {
            _mainEventAggregator.Unregister<ProgressLoadedEvent>(OnProgressLoaded);
            _initialDataParser.InitialDataParsed -= OnInitialDataParsedHandler;
        }
    }
}
