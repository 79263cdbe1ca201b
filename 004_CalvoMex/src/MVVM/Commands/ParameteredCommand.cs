/*
 * Command whose ICommand parameter is kept as the watched object, so change notifications from the
 * parameter make the UI requery CanExecute. A non-null parameter from the caller replaces the
 * stored one, while null reuses the last stored value.
 */
using System.Windows.Input;

namespace CalvoMex.MVVM.Commands
{
    public class ParameteredCommand : ListeningCommand, ICommand
    {
        #region Properties
        /// <summary>
        /// A listened parameter object.
        /// </summary>
        public object Parameter
        {
            get => Changeable;
            set => Changeable = value;
        }
        #endregion

        #region Constructors
        public ParameteredCommand(ICommand command) : base(command)
        {
        }
        #endregion

        #region Methods
        public bool CanExecute() => CanExecute(Parameter);
        public void Execute() => Execute(Parameter);

        bool ICommand.CanExecute(object parameter)
        {
            // Storing a new parameter raises CanExecuteChanged through the Changeable setter, even
            // while CanExecute itself is being evaluated.
            if (parameter != null)
            {
                Parameter = parameter;
            }
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            if (parameter != null)
            {
                Parameter = parameter;
            }
            Execute();
        }
        #endregion
    }
}
