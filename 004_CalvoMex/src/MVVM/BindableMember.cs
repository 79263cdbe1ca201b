/*
 * Gives a class that already implements INotifyPropertyChanged the change-notification helpers of
 * BindableBase by composition. The owner keeps one of these and calls its public methods, and
 * notifications raised by name go to BindableBase's static OnPropertyChanged together with the
 * wrapped instance.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CalvoMex.MVVM
{
    public sealed class BindableMember
        : BindableBase
    {
        private INotifyPropertyChanged WrappingInstance { get; }
        public BindableMember(INotifyPropertyChanged wrappingInstance)
        {
            if (wrappingInstance == null)
            {
                // Rejecting null here means OnPropertyChanged never hands a null wrapped instance
                // to BindableBase.
                throw new ArgumentNullException("wrappingInstance");
            }
            this.WrappingInstance = wrappingInstance;
        }

        /// <summary>
        /// Re-exposes the protected base SetValue publicly; called from the owner's setter,
        /// CallerMemberName supplies that property's name.
        /// </summary>
        public new bool SetValue<T>(ref T storage, T value, bool invokeToUiThread = false, [CallerMemberName] string propertyName = null) {
            return base.SetValue(ref storage, value, invokeToUiThread, propertyName);
        }

        public void FirePropertyChanged([CallerMemberName]string propertyName = null, bool invokeToUiThread = false) {
            this.OnPropertyChanged(propertyName, invokeToUiThread);
        }

        public void FirePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression) {
            this.OnPropertyChanged(propertyExpression);
        }

        /// <summary>
        /// Passes both this helper and the wrapped owner to the static BindableBase helper instead
        /// of raising the notification as this object alone.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName, bool invokeToUiThread = false) {
            BindableBase.OnPropertyChanged(this, WrappingInstance, propertyName, invokeToUiThread);
        }
    }
}
