/*
 * Base for commands that forward to an inner ICommand and raise CanExecuteChanged both when that
 * command does and when a watched object changes. The watched object is Changeable, which derived
 * classes set. Setting it detaches from the old object's PropertyChanged and CollectionChanged,
 * stores the new one, raises CanExecuteChanged once, then attaches to the new object's events. The
 * ICommand members are explicit and route to protected versions that subclasses expose in their
 * own shape.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace CalvoMex.MVVM.Commands
{
    public abstract class ListeningCommand : ICommand
    {
        #region Properties
        protected object Changeable
        {
            get => _changeable;
            set
            {
                // A change is made for null to non-null, or when the old value is not Equals to
                // the new one; null to null, or an Equals-equal replacement, keeps the old object
                // and its subscriptions.
                if (_changeable == null && value != null || _changeable != null && !_changeable.Equals(value))
                {
                    if (_changeable is INotifyPropertyChanged npc)
                    {
                        npc.PropertyChanged -= OnCanExecuteChanged;
                    }
                    if(_changeable is INotifyCollectionChanged ncc)
                    {
                        ncc.CollectionChanged -= OnCanExecuteChanged;
                    }

                    _changeable = value;
                    // Raised between detach and attach, so listeners requery once for the swap
                    // itself; assigning null also raises.
                    OnCanExecuteChanged();

                    if(_changeable is INotifyPropertyChanged npc2)
                    {
                        npc2.PropertyChanged += OnCanExecuteChanged;
                    }
                    if (_changeable is INotifyCollectionChanged ncc2)
                    {
                        ncc2.CollectionChanged += OnCanExecuteChanged;
                    }
                }
            }
        }
        private ICommand Command { get; }
        #endregion

        #region Constructors
        public ListeningCommand(ICommand command)
        {
            Command = command ?? throw new ArgumentNullException(nameof(command));
            Command.CanExecuteChanged += OnCanExecuteChanged;
        }
        #endregion

        #region Events
        public event EventHandler CanExecuteChanged;
        #endregion

        #region Methods
        private void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// This overload serves PropertyChanged, CollectionChanged and the inner command's event
        /// alike, since their argument types derive from EventArgs; the same method group lets the
        /// -= calls find the handler again.
        /// </summary>
        private void OnCanExecuteChanged(object sender, EventArgs e) => OnCanExecuteChanged();

        protected bool CanExecute(object parameter) => Command.CanExecute(parameter);
        protected void Execute(object parameter) => Command.Execute(parameter);
        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);
        void ICommand.Execute(object parameter) => Execute(parameter);
        #endregion

        private object _changeable;
    }
}
