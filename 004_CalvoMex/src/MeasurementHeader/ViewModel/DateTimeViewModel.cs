using System;

namespace CalvoMex.MeasurementHeader.ViewModel
{
	/// <summary>
	/// A date-time field whose display format is fixed at construction while the value itself can
	/// change.
	/// </summary>
	public class DateTimeViewModel : FieldViewModel
	{
		#region Properties
		/// <summary>
		/// A string containing the format that the DateTime should be represented with.
		/// </summary>
		public string DateTimeFormat { get; }

		public DateTime DateTime
		{
			get => _dateTime;
			set => SetValue(ref _dateTime, value);
		}
		#endregion

		#region Constructor

		public DateTimeViewModel(int index, string label, string dateTimeFormat, DateTime dateTime) : base(index, label)
		{
			DateTimeFormat = dateTimeFormat;
			DateTime = dateTime;
		}
		#endregion

		#region Members
		private DateTime _dateTime;
		#endregion
	}
}
