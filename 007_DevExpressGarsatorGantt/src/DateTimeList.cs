/*
 * Holds a list of dates that can be built from text. Parse wraps TryParse, which passes the base
 * list parser a factory for the result and a per-item parser based on DateTime.TryParse with the
 * given culture. The nested type converter sends string conversion through Parse.
 */
#pragma warning disable 1591

namespace DevExpress.Garsator.Gantt {

	#region #DateTimeList
	public sealed class DateTimeList : BaseFormattableList<System.DateTime> {
		public DateTimeList() { }
		public DateTimeList(System.Collections.Generic.IEnumerable<System.DateTime> collection) : base(collection) { }
		public new static DateTimeList Parse(string input, System.Globalization.CultureInfo culture) {
			DateTimeList result;
			// A false result, for the whole input or any item the base rejects, becomes a
			// FormatException with no message.
			if(!TryParse(input, culture, out result))
				throw new System.FormatException();
			return result;
		}
		public new static bool TryParse(string input, System.Globalization.CultureInfo culture, out DateTimeList result) {
			return TryParse<DateTimeList>(input, out result, x => new DateTimeList(x), x => {
				System.DateTime res;
				// An unparseable item yields an empty option rather than a default DateTime, so
				// failure is kept apart from a real value.
				return System.DateTime.TryParse(x, culture, System.Globalization.DateTimeStyles.None, out res) ? Mvvm.Native.OptionExtensions.AsOption(res) : Mvvm.Native.Option<System.DateTime>.Empty;
			});
		}
		internal class DateTimeListTypeConverter : FormattableListTypeConverter {
			protected override BaseFormattableList<System.DateTime> ParseList(string value, System.Globalization.CultureInfo culture) {
				return DateTimeList.Parse(value, culture);
			}
		}
	}
	#endregion #DateTimeList
}
