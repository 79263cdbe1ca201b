namespace CalvoMex.Methods
{
    /// <summary>
    /// A method object: it carries its own arguments and attaches them, as exception data, to any
    /// exception thrown while it runs.
    /// </summary>
    public interface IMethod<TMethod> : IExceptionData where TMethod : IMethod<TMethod>
    {
    }
}
