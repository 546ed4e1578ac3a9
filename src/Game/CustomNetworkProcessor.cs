/*
 * Filters commands before they reach the backend processor. Input types registered in the
 * constructor are held back, and every other input is passed on to the base CommandsProcessor.
 */
using System.Collections.Generic;
using DalleMex.Common;
using DalleMex.Libraries.Backend;

namespace DalleMex.Game
{
    public class CustomNetworkProcessor : CommandsProcessor
    {
        private readonly Dictionary<System.Type, bool> _commandMap;

        public CustomNetworkProcessor(IBackendFacade backend) : base(backend)
        {
            _commandMap = new Dictionary<System.Type, bool>();
            // Only whether a type is present as a key matters; Process checks ContainsKey and
            // never reads the bool.
            _commandMap.Add(typeof(SeenLocationInputData), true);
            _commandMap.Add(typeof(UnlockLocationInputData), true);
        }
        
        public override void Process(ICommandInputData inputData, ICommandOutputData outputData, 
            bool sendAsap = false)

        {
            // A null input is dropped without reaching the base.
            if (inputData != null) {
                System.Type commandInputDataType = inputData.GetType();
                
                bool commandIsMapped = _commandMap.ContainsKey(commandInputDataType);
                if (!commandIsMapped)
                {
                    base.Process(inputData, outputData);
                }
            }
        }
    }
}
