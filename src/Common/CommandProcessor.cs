/*
 * Dispatches command input objects to commands registered by their exact runtime type and runs
 * them against a shared module context. Each input and its non-null output are then forwarded to
 * an optional network processor. Process queues the input and drains the queue; a call made while
 * a drain is running only queues, and the running loop picks it up, so commands run one at a time
 * in arrival order.
 */
using System;
using System.Collections.Generic;
using DalleMex.Libraries.Backend;

namespace DalleMex.Common
{
    public abstract class CommandProcessor
    {
        protected INetworkCommandProcessor _networkCommandProcessor;

        public abstract void Process(ICommandInputData inputData, bool sendAsap = false);

        protected CommandProcessor()
        {
        }
        
        /// <summary>
        /// Optional; until it is set, command outputs are not forwarded and failed executions are
        /// not logged.
        /// </summary>
        public void InjectNetworkProcessor(INetworkCommandProcessor networkCommandProcessor)
        {
            _networkCommandProcessor = networkCommandProcessor;
        }
    }
    
    public class CommandProcessor<T> : CommandProcessor where T : ModuleContext
    {
        private readonly T _context;
        private Dictionary<Type, ICommand<T>> _commandMap;
        private List<CommandPack> _commandsBuffer;
        private bool _processing;

        public CommandProcessor(T context)
        {
            _context = context;
            _commandMap = new Dictionary<Type, ICommand<T>>();
            _commandsBuffer = new List<CommandPack>();
        }

        public void AddCommand<D, C>() where D : ICommandInputData where C : ICommand<T>, new()
        {
            // Registering another command for the same input type replaces the earlier one. Lookup
            // uses the exact type, so subclasses of D are not matched.
            _commandMap[typeof(D)] = new C();
        }

        public override void Process(ICommandInputData inputData, bool sendAsap = false)
        {
            _commandsBuffer.Add(new CommandPack() { InputData = inputData, SendAsap = sendAsap});
            ProcessCommands();
        }

        private void ProcessCommands()
        {
            // Guards against re-entry: a command that calls Process during its execution only adds
            // to the buffer.
            if (!_processing)
            {
                _processing = true;
                try
                {
                    while (_commandsBuffer.Count > 0)
                    {
                        // The buffer is swapped for a fresh list before iterating. Inputs queued
                        // by running commands therefore do not change the list being enumerated,
                        // and they are handled on the next pass of the while loop.
                        List<CommandPack> commandDatas = _commandsBuffer;
                        _commandsBuffer = new List<CommandPack>();

                        foreach (CommandPack data in commandDatas)
                        {
                            ProcessCommand(data);
                        }
                    }
                }
                finally
                {
                    // Reset in finally so that an exception thrown by a command does not leave
                    // later Process calls skipping the drain.
                    _processing = false;
                }
            }
        }

        private void ProcessCommand(CommandPack data)
        {
            Type commandType = data.InputData.GetType();
            if (_commandMap.ContainsKey(commandType))
            {
                ICommandOutputData outputData = _commandMap[commandType].Execute(_context ,data.InputData);
                if (_networkCommandProcessor != null)
                {
                    if (outputData != null)
                    {
                        _networkCommandProcessor.Process(data.InputData, outputData, data.SendAsap);
                    }
                    else
                    {
                        Log.Debug("Execute command failed : " + commandType);
                    }
                }
            }
            else
            {
                Log.Warning("Unknown command: " + commandType);
            }
        }
    }
}
