/*
 * Contracts that accept a method object: one returns nothing and one returns TResult.
 */
namespace CalvoMex.Methods
{
    public interface ITarget <in TMethod> where TMethod : IMethod<TMethod>
    {
        void Do (TMethod method);
    }

    public interface ITarget <in TMethod, out TResult> where TMethod : IMethod<TMethod>
    {
        TResult Do (TMethod method);
    }
}
