/*
 * Runs a command through the game model context with a high-priority handler registered only for
 * that call; the finally block unregisters the handler even when processing throws.
 */
using Game.Model;
using DalleMex.Common;

namespace Utils
{
    public static class ModelContextUtils
    {
        public static void ProcessCommand<T>(this IGameModelContext context, ICommandInputData inputData, EventHandler<T> onConfirmEvent)
            where T : IEvent
        {
            try
            {
                context.EventAggregator.Register(onConfirmEvent, HandlerPriority.HIGH, false);
                context.CommandProcessor.Process(inputData, false);
            }
            finally
            {
                context.EventAggregator.Unregister<T>(onConfirmEvent);
            }
        }
    }
}
