/*
 * A single-method contract that is handed an exception.
 */
namespace CalvoMex.Methods
{
    public interface IExceptionData
    {
        void SetData (System.Exception e);
    }
}
