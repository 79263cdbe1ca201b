/*
 * Wraps an ICommand so that each parameter is run through an IValueConverter before the inner
 * command's CanExecute or Execute sees it. The converter's target type, parameter and culture are
 * fixed at construction, and the culture falls back to the invariant culture. CanExecuteChanged
 * from the inner command is raised again with this wrapper as the sender.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;

namespace CalvoMex.MVVM.Commands
{
    public class ConvertedCommand : ICommand
    {
        #region Events
        public event EventHandler CanExecuteChanged;
        #endregion

        #region Properties
        private ICommand Command { get; }
        private IValueConverter Converter { get; }
        private Type TargetType { get; }
        private object Parameter { get; }
        private CultureInfo Culture { get; }
        #endregion

        #region Constructor
        public ConvertedCommand(ICommand command, IValueConverter converter, Type targetType = null, object parameter = null, CultureInfo cultureInfo = null)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
            Converter = converter ?? throw new ArgumentNullException(nameof(converter));
            TargetType = targetType;
            Parameter = parameter;
            Culture = cultureInfo ?? CultureInfo.InvariantCulture;
            // The lambda ties the inner command's event to this wrapper for as long as the inner
            // command lives, and swaps the sender so listeners see the wrapper.
            Command.CanExecuteChanged += (sender, e) => OnCanExecuteChanged();
        }
        #endregion

        #region Methods
        private void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            // The converter runs on every query, so CanExecute and Execute always receive the same
            // converted value for one input.
            return Command.CanExecute(Converter.Convert(parameter, TargetType, Parameter, Culture));
        }

        public void Execute(object parameter)
        {
            Command.Execute(Converter.Convert(parameter, TargetType, Parameter, Culture));
        }
        #endregion
    }
}
