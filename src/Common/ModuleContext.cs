/*
 * Base for module contexts, each owning its own EventAggregator from construction. Inject stores
 * the application and then calls Init, so Init can already use _commonApplication.
 */
namespace DalleMex.Common
{
    /// <summary>
    /// No MonoBehaviours allowed
    /// </summary>
    public abstract class ModuleContext
    {
        protected readonly EventAggregator _eventAggregator;
        protected CommonApplication _commonApplication;

        public EventAggregator EventAggregator
        {
            get { return _eventAggregator; }
        }

        protected abstract void Init();
        public abstract void Dispose();

        public ModuleContext()
        {
            _eventAggregator = new EventAggregator();
        }

        public void Inject(CommonApplication application)
        {
            _commonApplication = application;
            Init();
        }
    }

    public abstract class ModuleContext<T> : ModuleContext where T : CommonApplication
    {
        protected ModuleContext()
        {
        }

        public T CommonApplication
        {
            // Returns null when the injected application is not a T, or before Inject has run.
            get { return _commonApplication as T; }
        }
    }
}
