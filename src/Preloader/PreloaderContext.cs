/*
 * Builds the preloader's models in Init, forwards each frame's tick to the shared ModelsContainer,
 * and starts ApplicationStart once all contexts are added. Disposing the context disposes the
 * container and whatever has registered with it.
 */
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Preloader {
    public class PreloaderContext : ModuleContext<CatsApplication.CatsApplication>, IUnityUpdateContext {
        public PreloaderContext()
        {
            PixelModel<PreloaderContext>.Inject(this);
        }

        public ModelsContainer ModelsContainer { get; private set; }
        public ApplicationStart ApplicationStart { get; private set; }
        public PreloaderModel PreloaderModel { get; private set; }

        protected override void Init()
        {
            // ModelsContainer is created first because the PreloaderModel constructor registers
            // itself through Context.ModelsContainer.
            ModelsContainer = new ModelsContainer();
            PreloaderModel = new PreloaderModel();
            ApplicationStart = new ApplicationStart();
        }

        public void TickUpdate() {
            ModelsContainer.Tick();
        }


        public override void Dispose()
        {
            ModelsContainer.Dispose();
        }

        public void OnAllContextsAdded()
        {
            ApplicationStart.Start();
        }
    }
}
