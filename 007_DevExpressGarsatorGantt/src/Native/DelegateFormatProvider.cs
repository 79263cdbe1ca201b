/*
 * Wraps a formatting delegate as both IFormatProvider and ICustomFormatter, so composite
 * formatting through this provider sends each argument to the delegate, while other format
 * requests fall back to the current culture.
 */
using System;
namespace DevExpress.Garsator.Gantt.Native {
	class DelegateFormatProvider : IFormatProvider, ICustomFormatter {
		public static IFormatProvider Create(Func<string, object, IFormatProvider, string> formatFunc) {
			if (formatFunc == null)
				throw new ArgumentNullException();
			return new DelegateFormatProvider(formatFunc);
		}
		readonly Func<string, object, IFormatProvider, string> FormatFunc;
		private DelegateFormatProvider(Func<string, object, IFormatProvider, string> formatFunc) {
			FormatFunc = formatFunc;
		}
	    public string Format(string format, object arg, IFormatProvider formatProvider) {
			return FormatFunc(format, arg, formatProvider);
		}
		public object GetFormat(Type formatType) {
			// Returning itself here is what makes string.Format call Format below.
			if (formatType == typeof(ICustomFormatter))
				return this;
			return System.Globalization.CultureInfo.CurrentCulture.GetFormat(formatType);
		}
	}
}
