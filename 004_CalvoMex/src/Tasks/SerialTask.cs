/*
 * Runs an async action so that runs never overlap, and folds any requests made during a run into a
 * single follow-up run.
 */
namespace CalvoMex.Tasks;

using System;
using System.Threading;
using System.Threading.Tasks;

public
class SerialTask
{
    #region Constructor
    public SerialTask(Func<Task> action)
    {
        this.action =action;
    }
    #endregion

    #region Methods
    public async
        void            Schedule()
    {
        // RUNNING becomes WAITING, so the active loop repeats once. If the state is already
        // WAITING, the request merges into that run, and only IDLE falls through.
        var previousState =Interlocked.CompareExchange(ref state,WAITING,RUNNING);
        if (previousState>=RUNNING) return;

        var currentState =Interlocked.CompareExchange(ref state,RUNNING,IDLE);
        if (currentState == IDLE)
        {
            do
            {
                // Exceptions are swallowed so that a failed run still decrements state.
                try
                {
                    await action();
                }
                catch
                {}

                // WAITING drops to RUNNING and the action runs again; RUNNING drops to IDLE and
                // the loop ends.
                currentState =Interlocked.Decrement(ref state);

            } while (currentState ==RUNNING);
        }
    }
    #endregion

    #region Data members
    private const   int              IDLE = 0;
    private const   int              RUNNING = 1;
    private const   int              WAITING = 2;

    private readonly Func<Task>      action;
    private         int              state;
    #endregion
}
