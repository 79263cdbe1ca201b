using System.Collections.Generic;
using System.Linq;

namespace CalvoMex.MeasurementHeader.ViewModel
{
	/// <summary>
	/// A representation of a choice made from a collection of strings.
	/// Why not use an <see cref="System.Collections.ObjectModel.ObservableCollection{T}"/>? Design pattern!
	/// The provider of the choices should have control over their source - that is, direct adding/removing shouldn't be allowed.
	/// </summary>
	public class ChoiceOfStringViewModel : FieldViewModel
	{
		#region Properties
		public IReadOnlyCollection<string> Choices { get; }

		public string Choice
		{
			get => _choice;
			set => SetValue(ref _choice, value);
		}
		#endregion

		#region Constructor

		public ChoiceOfStringViewModel(int index, string label, IReadOnlyCollection<string> choices, string choice) : base(index, label)
		{
			// Copies the choices, so later changes to the caller's collection are not seen, and a
			// null collection throws. The initial choice is not checked against Choices.
			Choices = choices.ToList().AsReadOnly();
			Choice = choice;
		}
		#endregion

		#region
		private string _choice;
		#endregion
	}
}
