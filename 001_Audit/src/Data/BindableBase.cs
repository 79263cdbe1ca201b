/*
 * Base for objects that raise INotifyPropertyChanged: setters pass through SetValue, which stores
 * a changed value and then raises PropertyChanged once with the property's name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Audit.Data
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns true only when EqualityComparer&lt;T&gt;.Default finds the values different; the
        /// name defaults to the calling property's name, so setters may omit it.
        /// </summary>
        protected virtual bool SetValue<T>(ref T storage, T value, [CallerMemberName]string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                OnPropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // Throws InvalidCastException unless the lambda body is a member access; () =>
            // Name.Length raises "Length", the last member.
            var memberExpression = (MemberExpression)propertyExpression.Body;
            OnPropertyChanged(memberExpression.Member.Name);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
