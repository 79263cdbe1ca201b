/*
 * Stores property values and raises PropertyChanged for bindable objects. SetValue assigns the new
 * value and notifies with the calling property's name only when it differs under the type's
 * default equality, and returns whether it did.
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
        public event PropertyChangedEventHandler PropertyChanged;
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
            // The body must be a member access such as () => Name. Any other body makes this cast
            // throw InvalidCastException.
            var memberExpression = (MemberExpression)propertyExpression.Body;
            OnPropertyChanged(memberExpression.Member.Name);
        }
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) { handler(this, new PropertyChangedEventArgs(propertyName)); }
        }
    }
}
