/*
 * Dispatches received commands to handlers registered by envelope type, running each handler with
 * the shared module context. The non-generic base gives executors of every context type one common
 * type.
 */
using System;
using System.Collections.Generic;
using DalleMex.Common;

namespace DalleMex.Libraries.Backend
{
    public abstract class CommandsExecutor
    {
        protected CommandsExecutor() { }
    }

    public class CommandsExecutor<T> : CommandsExecutor where T: ModuleContext
    {
        private readonly T _context;
        private readonly Dictionary<Type, IBackendCommand<T>> _commandsMapping;

        public CommandsExecutor(T context)
        {
            _context = context;
            _commandsMapping = new Dictionary<Type, IBackendCommand<T>>();
        }

        public void OnCommandsReceived(object sender, CommandsReceivedEventArgs e)
        {
            // Envelopes are matched on their exact runtime type, so a subtype of a registered
            // envelope finds no handler. Commands without a handler are skipped silently.
            foreach (CommandDataEnvelope command in e.Data.Commands)
            {
                var commandType = command.GetType();
                if (_commandsMapping.ContainsKey(commandType))
                {
                    _commandsMapping[commandType].Execute(_context, command.CommandData);
                }
            }
        }

        public void AddCommand<D, C>() where D : CommandDataEnvelope where C : IBackendCommand<T>, new()
        {
            // Registering the same envelope type again replaces the earlier handler with a new
            // instance.
            _commandsMapping[typeof(D)] = new C();
        }
    }
}
