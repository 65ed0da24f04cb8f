// Stand-in for the maker's CommandProcessor<TContext> (DalleMex.Common): runs the command registered for an input's type.
using System;
using System.Collections.Generic;

namespace DalleMex.Common
{
    public class CommandProcessor<TContext>
    {
        private readonly TContext _context;
        private readonly Dictionary<Type, Action<TContext, ICommandInputData>> _commands = new Dictionary<Type, Action<TContext, ICommandInputData>>();

        public CommandProcessor(TContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The command that handles inputs of type TInput; a later registration replaces it.
        /// </summary>
        public void Register<TInput>(Action<TContext, TInput> command) where TInput : ICommandInputData
        {
            _commands[typeof(TInput)] = (context, input) => command(context, (TInput)input);
        }

        /// <summary>
        /// Runs the command for the input's own type against the context. Without one it throws when
        /// throwIfUnhandled is set, else logs a warning and returns false.
        /// </summary>
        public bool Process(ICommandInputData input, bool throwIfUnhandled)
        {
            if (!_commands.TryGetValue(input.GetType(), out var command))
            {
                string message = "No command handles " + input.GetType().Name;
                if (throwIfUnhandled)
                {
                    throw new InvalidOperationException(message);
                }
                Log.Warning(message, "CommandProcessor");
                return false;
            }
            command(_context, input);
            return true;
        }
    }
}
