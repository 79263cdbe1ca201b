/*
 * Command that watches a separately assigned Target for change notifications while passing the
 * ICommand parameter straight through; the new methods make the base class's protected CanExecute
 * and Execute public.
 */
using System.Windows.Input;

namespace CalvoMex.MVVM.Commands
{
    public class TargetedCommand : ListeningCommand, ICommand
    {
        #region Properties
        /// <summary>
        /// A listened target object.
        /// </summary>
        public object Target
        {
            get => Changeable;
            set => Changeable = value;
        }
        #endregion

        #region Constructors
        public TargetedCommand(ICommand command) : base(command)
        {
        }
        #endregion

        #region Methods
        public new bool CanExecute(object parameter) => base.CanExecute(parameter);
        public new void Execute(object parameter) => base.Execute(parameter);
        #endregion
    }
}
