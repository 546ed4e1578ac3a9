using DalleMex.Common;

namespace DalleMex.Preloader
{
    public partial class ApplicationStart
    {
        /// <summary>
        /// Asks the presentation loader to start loading the mode's scenes.
        /// </summary>
        public struct StartSceneLoadingEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the core scenes of the mode have loaded.
        /// </summary>
        public struct CoreScenesLoadedEvent : IEvent
        {
        }

        /// <summary>
        /// Asks the presentation loader to load the remaining scenes.
        /// </summary>
        public struct StartOtherScenesEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when start-up loading is done and the preloader screen may close.
        /// </summary>
        public struct StartLoadingFinishedEvent : IEvent
        {
        }

        /// <summary>
        /// Asks for the start profile selector to be shown.
        /// </summary>
        public struct ShowStartSelectorEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the start profile selector has loaded.
        /// </summary>
        public struct StartSelectorLoadedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the player has picked a start profile.
        /// </summary>
        public struct StartProfilSelectedEvent : IEvent
        {
        }
    }
}
