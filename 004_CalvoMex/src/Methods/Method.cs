/*
 * Extension methods that run an action or function on an IMethod through
 * ExceptionData.Contextualize, so any failure carries that method's exception data.
 */
namespace CalvoMex.Methods;

using System;

public static class Method
{
    #region <Acting>
    public static void Do<TMethod>(this TMethod method, Action<TMethod> action)
        where TMethod : IMethod<TMethod>
        => method.Contextualize(action);
    #endregion
    #region <Calculating>
    /// <summary>
    /// The function's result is discarded.
    /// </summary>
    public static void Do<TMethod, TResult>(this TMethod method, Func<TMethod, TResult> func)
        where TMethod : IMethod<TMethod>
        => method.Contextualize(func);
    #endregion
}
