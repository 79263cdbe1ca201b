/*
 * Extension methods that run a delegate on a context object and, if the delegate throws, let the
 * context attach its data to the exception before rethrowing it.
 */
namespace CalvoMex.Methods;

using System;

public static class ExceptionData
{
    public static void SetData<TExceptionData>(this Exception e, TExceptionData data)
        where TExceptionData : IExceptionData
        => data.SetData(e);

    public static void Contextualize<TContext>(this TContext context, Action<TContext> action)
        where TContext : IExceptionData
    {
        try
        {
            action(context);
        }
        catch (Exception e) when (!e.Data.IsReadOnly)
        {
            // This runs only when the exception's Data is writable; the bare throw rethrows the
            // same exception with its original stack trace.
            context.SetData(e);
            throw;
        }
    }

    public static TResult Contextualize<TContext, TResult>(this TContext context, Func<TContext, TResult> func)
        where TContext : IExceptionData
    {
        try
        {
            // Same as the action overload, but the function's result is returned when nothing
            // throws.
            return func(context);
        }
        catch (Exception e) when (!e.Data.IsReadOnly)
        {
            context.SetData(e);
            throw;
        }
    }
}
