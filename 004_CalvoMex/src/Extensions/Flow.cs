/*
 * Runs an action and, if it throws, runs an undo and rethrows the error. If the undo also fails,
 * both errors are thrown together.
 */
using System;
using System.Diagnostics;

namespace CalvoMex.Extensions
{
    public static class Flow
    {
        [DebuggerStepThrough]
        public static void Transact(Action commit, Action revert)
        {
            try { commit(); } catch (Exception e) { try { revert(); } catch (Exception e2) { throw new AggregateException(e, e2); } throw; }
        }
    }
}
