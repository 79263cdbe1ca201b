using CalvoMex.EZAnything.Data.Models;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace CalvoMex.EZAnything.Data
{
    #region CommonBase
    /// <summary>
    /// This class serves as an interim between common commands and responses.
    /// </summary>
    public abstract class CommonBase : INotifyPropertyChanged
    {
        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets a Value and signals to OnPropertyChanged.
        /// </summary>
        /// <typeparam name="T">Property Type.</typeparam>
        /// <param name="storage">Property field to be assigned.</param>
        /// <param name="value">Value to be assigned.</param>
        /// <param name="propertyName">Name of the calling property.</param>
        /// <returns>Returns if there was a change (OnPropertyChanged was called).</returns>
        protected virtual bool SetValue<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Assignment and notification only happen on a real change, so setting a property to
            // its current value raises no event and returns false.
            if (!EqualityComparer<T>.Default.Equals(storage, value))
            {
                storage = value;
                OnPropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Emits a PropertyChanged event for an expression.
        /// </summary>
        /// <typeparam name="T">Property Type</typeparam>
        /// <param name="propertyExpression">All properties in this class.</param>
        protected virtual void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            // The cast assumes the lambda body is a plain member access such as () => Name; any
            // other expression throws InvalidCastException.
            var memberExpression = (MemberExpression)propertyExpression.Body;
            this.OnPropertyChanged(memberExpression.Member.Name);
        }

        /// <summary>
        /// Emits a PropertyChanged event by property name.
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber removed on another thread
            // between the check and the call cannot cause a null invocation.
            var handler = PropertyChanged;

            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
    #endregion
}
