using CalvoMex.MVVM;

namespace CalvoMex.MeasurementHeader.ViewModel
{
	/// <summary>
	/// The basic field-as-viewmodel with label and index.
	/// </summary>
	public class FieldViewModel : BindableBase
	{
		#region Properties

		public string Label { get; }
		public int Index { get; }
		#endregion

		#region Constructor

		/// <summary>
		/// Index and label are fixed for the field's lifetime and are not validated.
		/// </summary>
		public FieldViewModel(int index, string label)
		{
			Index = index;
			Label = label;
		}
		#endregion
	}
}
