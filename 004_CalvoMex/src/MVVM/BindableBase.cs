using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace CalvoMex.MVVM
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs under the default
        /// comparer; returns whether that happened.
        /// </summary>
        protected bool SetValue<T>(ref T storage, T value, [CallerMemberName] string field = null)
            => SetValue(ref storage, value, false, field);

        /// <summary>
        /// As above; with invokeToUiThread the handlers run on the application's dispatcher.
        /// </summary>
        protected virtual bool SetValue<T>(ref T storage, T value, bool invokeToUiThread, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName, invokeToUiThread);
            return true;
        }

        /// <summary>
        /// As SetValue, then calls onValueChanged(obj, previous, current) after PropertyChanged;
        /// forceCall stores, raises and calls even when the value is unchanged.
        /// </summary>
        protected bool SetValue<T, TObj>(ref T outField, T newValue, TObj obj, Action<TObj, T, T> onValueChanged, bool forceCall = false, [CallerMemberName] string propertyName = null)
        {
            if (!forceCall && EqualityComparer<T>.Default.Equals(outField, newValue))
                return false;

            var previous = outField;
            outField = newValue;
            OnPropertyChanged(propertyName);
            onValueChanged?.Invoke(obj, previous, newValue);
            return true;
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The lambda body must be a plain member access, such as () => Name; any other shape
            // fails this cast.
            var memberExpression = (MemberExpression)propertyExpression.Body;
            OnPropertyChanged(memberExpression.Member.Name);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null, bool invokeToUiThread = false)
        {
            OnPropertyChanged(this, this, propertyName, invokeToUiThread);
        }

        /// <summary>
        /// Raises the PropertyChanged event of bindable with sender as its sender; with
        /// invokeToUiThread the handlers run on the application's dispatcher when there is one.
        /// </summary>
        protected static void OnPropertyChanged(BindableBase bindable, object sender, string propertyName, bool invokeToUiThread)
        {
            var handler = bindable.PropertyChanged;
            if (handler == null)
                return;

            var args = new PropertyChangedEventArgs(propertyName);
            var dispatcher = invokeToUiThread ? UiDispatcher() : null;
            if (dispatcher != null && !dispatcher.CheckAccess())
                dispatcher.Invoke((Delegate)new Action(() => handler(sender, args)));
            else
                handler(sender, args);
        }

        private static Dispatcher UiDispatcher()
        {
            try
            {
                return ApplicationDispatcher();
            }
            catch (FileNotFoundException)
            {
                // No WPF on this runtime (Mono): there is no UI thread to marshal to.
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dispatcher ApplicationDispatcher() => System.Windows.Application.Current?.Dispatcher;
    }
}
