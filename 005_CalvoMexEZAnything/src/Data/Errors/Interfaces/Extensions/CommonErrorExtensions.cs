/*
 * Extension methods that pair a common error kind with a source, or a common error with a kind, by
 * wrapping both in a generic composite object.
 */
namespace CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions
{
    using Kinds;

    public static class CommonErrorExtensions
    {
        public static IErrorKind WithSource<TErrorKindCommon, TErrorSource>(this TErrorKindCommon kind, TErrorSource source)
            where TErrorKindCommon : IErrorKindCommon where TErrorSource : IErrorSource
        {
            // The wrapper's constructor takes the source first, then the kind.
            return new AnyCommonErrorKind<TErrorKindCommon, TErrorSource>(source, kind);
        }
        public static IError WithKind<TErrorCommon, TErrorKind>(this TErrorCommon error, TErrorKind kind)
            where TErrorCommon : IErrorCommon where TErrorKind : IErrorKind
        {
            return new AnyCommonError<TErrorCommon, TErrorKind>(kind, error);
        }
    }
}
