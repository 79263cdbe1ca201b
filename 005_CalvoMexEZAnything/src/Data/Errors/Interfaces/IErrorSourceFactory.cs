/*
 * Looks up the IErrorSource for a given source specifier.
 */
using CalvoMex.EZAnything.Data.Errors.Abstract;

namespace CalvoMex.EZAnything.Data.Errors.Interfaces
{
    public interface IErrorSourceFactory
    {
        IErrorSource GetErrorSource(Error.Source.Specifier source);
    }
}
