/*
 * Drives the preloading phase. Process hands Loaders ordered groups: definitions in group 0 and,
 * unless running as a server, the asset preloader in group 1. It also starts the progress loader
 * unless running as a bot. When group 0 finishes, the sprites named by each definition model are
 * queued on the asset preloader. When all groups finish, a flag is set, and Tick raises
 * OnLoadedEvent after advancing the loaders. Tick and Dispose are called by the context's
 * ModelsContainer, which the constructor registers this model with.
 */
using System.Collections.Generic;
using DalleMex.CatsApplication;
using DalleMex.Game;
using DalleMex.GameSettings;
using DalleMex.Preloader;

namespace DalleMex.Preloader {
    public class PreloaderModel : PixelModel<PreloaderContext>, ITickable {
        public delegate void OnLoaded();
        public event OnLoaded OnLoadedEvent;

        private readonly DefinitionsLoader _definitionsLoader;
        private readonly SQLiteDefinitionsLoader _sqliteDefinitionsLoader;
        private readonly Loaders _loaders;
        private readonly ProgressLoader _progressLoader;
        private readonly DefinitionStorage _definitionStorage;
        private readonly AssetsPreloader _assetsPreloader;
        private readonly GameSettings.GameSettings _gameSettings;
        /// <summary>
        /// Set by OnAllLoadedEvent and cleared by Tick just before OnLoadedEvent is raised, so each
        /// completion is reported once.
        /// </summary>
        private bool _dispatchEventAllLoaded;

        public PreloaderModel()
        {
            _loaders = new Loaders();
            // MainContext supplies the settings, storages, backend and coroutine starter that the
            // loaders below are built from.
            MainContext mainContext = Context.CommonApplication.GetContext<MainContext>();
            _gameSettings = mainContext.GameSettings;
            _definitionStorage = mainContext.DefinitionStorage;
            _progressLoader = new ProgressLoader(mainContext.EventAggregator, mainContext.InitialDataParser, mainContext.Session, mainContext.Backend, _gameSettings, mainContext.GooglePlayGamesModel, mainContext.GoogleTokenStorage, mainContext.LoginTokenStorage);
            _definitionsLoader = new DefinitionsLoader(_gameSettings);
            _definitionsLoader.Init(mainContext.CoroutineStarter, _definitionStorage);
            _sqliteDefinitionsLoader = new SQLiteDefinitionsLoader(_gameSettings);
            _sqliteDefinitionsLoader.Init(mainContext.CoroutineStarter, mainContext.TablesStorage);
            _assetsPreloader = new AssetsPreloader(mainContext.EventAggregator);

            // Registration is what makes Tick run every frame and Dispose run when the preloader
            // context is disposed.
            Context.ModelsContainer.AddTickable(this);
            Context.ModelsContainer.AddDisposable(this);
        }

        public void Process(string[] definitionsToDownload) {
            LoadTimeTracker.StartCounting(LoadAction.Preloader, LoadStep.Load);
            _definitionsLoader.DefinitionsToDownload = definitionsToDownload;
            // The SQLite loader's list is fixed to the two hero_disassemble tables, whatever
            // definitionsToDownload contains.
            _sqliteDefinitionsLoader.DefinitionsToDownload = new List<string>() {TableName.hero_disassemble.ToString(), TableName.hero_disassemble_bonus.ToString()};

            // Bots skip the progress loader, so nothing in Process starts it for them.
            if (!_gameSettings.Bot) {
                _progressLoader.Load();
            }

            _loaders.AllLoadedEvent += OnAllLoadedEvent;
            _loaders.GroupLoadedEvent += OnGroupLoadedEvent;

            // Group indices become the groupId seen by OnGroupLoadedEvent. On a client the list is
            // [[definitions], [assets]]; on a server it is only [[definitions]], so group 1 never
            // exists there.
            List<List<ILoader>> loaders = new List<List<ILoader>>();
            loaders.Add(new List<ILoader>());
            loaders[0].Add(_definitionsLoader);

            if (!_gameSettings.Server) {
                loaders.Add(new List<ILoader>());
                loaders[1].Add(_assetsPreloader);
            }
            _loaders.Load(loaders);
        }

        private void OnAllLoadedEvent() {
            LoadTimeTracker.StopCounting(LoadStep.Load);

            // If the progress loader reported an error, the flag stays false and OnLoadedEvent is
            // never raised.
            if (_progressLoader.WasError) {
                return;
            }

            _dispatchEventAllLoaded = true;
        }

        private void OnGroupLoadedEvent(int groupId) {
            // Group 0 is the definitions loader, so at this point the definition models in storage
            // can report their assets. Models returning null are skipped.
            if (groupId == 0) {
                if (_gameSettings.Bot) {
                    return;
                }
                List<IDefModel> models = _definitionStorage.GetModels();
                foreach (IDefModel model in models) {
                    List<string> assets = model.GetAssetsToPreload();
                    if (assets == null) {
                        continue;
                    }

                    foreach (string asset in assets) {
                        _assetsPreloader.LoadSprite(asset);
                    }
                }
            }
        }

        public override void Dispose()
        {
            // Detaches the handlers that Process attached.
            _loaders.AllLoadedEvent -= OnAllLoadedEvent;
            _loaders.GroupLoadedEvent -= OnGroupLoadedEvent;
            _definitionsLoader?.Dispose();
            _progressLoader?.Dispose();
        }

        public void Tick() {
            _loaders?.Tick();

            // The flag is cleared before invoking, so a handler that ticks again cannot raise the
            // event twice.
            if (_dispatchEventAllLoaded) {
                _dispatchEventAllLoaded = false;
                OnLoadedEvent?.Invoke();
            }
        }
    }
}
