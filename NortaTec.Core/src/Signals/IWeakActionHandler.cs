/*
 * Reports a handler's liveness and whether it matches a given action.
 */
namespace NortaTec.Core.Signals
{
    public interface IWeakActionHandler
    {
        bool IsAlive { get; }

        bool IsSameAction(object otherAction);
    }
}
