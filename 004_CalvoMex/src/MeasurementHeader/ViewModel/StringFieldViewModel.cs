/*
 * Provides the view model for a free-text header field, plus a subtype for stored values no
 * template defines. The subtype's delete command raises DeleteRequested so the owning editor can
 * remove it.
 */
using GalaSoft.MvvmLight.CommandWpf;

namespace CalvoMex.MeasurementHeader.ViewModel
{
    public class StringFieldViewModel : FieldViewModel
    {
        public string String
        {
            get => _string;
            set => SetValue(ref _string, value);
        }

        public StringFieldViewModel(int index, string label, string @string) : base(index, label)
        {
            String = @string;
        }

        private string _string;

    }

    public class UnknownViewModel : StringFieldViewModel
    {
        public RelayCommand DeleteCommand
        {
            get { return new RelayCommand(Delete, false); }
        }

        /// <summary>
        /// Handlers receive this instance as the sender, which the editor requires to be an
        /// UnknownViewModel.
        /// </summary>
        public event System.EventHandler DeleteRequested;

        public UnknownViewModel(int index, string label, string @string) : base (index, label, @string)
        {

        }

        private void Delete()
        {
            OnDeleteRequested();
        }

        private void OnDeleteRequested()
        {
            DeleteRequested?.Invoke(this, System.EventArgs.Empty);
        }

    }

}
