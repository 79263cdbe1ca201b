/*
 * Registers and removes PropertyChanged handlers through PropertyChangedEventManager, a weak-event
 * manager, so the source does not keep the listener alive. A handler can cover every property, a
 * named property, or a property picked by a lambda such as x => x.Name. Overloads that take a
 * lambda read the member name from the expression tree and pass it to the string overloads. The
 * Ensure methods remove the handler before adding it.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace CalvoMex.Extensions
{
    public static class NotifyPropertyChangedExtensions
    {
        public static void AddHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
        {
            // The empty property name tells the event manager to deliver changes of every
            // property.
            AddHandler(source, handler, string.Empty);
        }

        public static void AddHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            PropertyChangedEventManager.AddHandler(source, handler, propertyName);
        }

        public static void AddHandler<TSource, TProperty>(this TSource source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<TSource, TProperty>> propertyPath)
            where TSource : INotifyPropertyChanged
        {
            // The lambda body must be a plain member access. A body that wraps the member, such as
            // a conversion to object for a value-type property, throws here. For a chain like x =>
            // x.A.B, only the last name, "B", is registered on source.
            if (!(propertyPath.Body is MemberExpression memberExpr))
                throw new ArgumentException("propertyPath body does not return the value of a property.");

            AddHandler(source, handler, memberExpr.Member.Name);
        }

        public static void RemoveHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
        {
            RemoveHandler(source, handler, string.Empty);
        }

        public static void RemoveHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            PropertyChangedEventManager.RemoveHandler(source, handler, propertyName);
        }

        /// <summary>
        /// Needs a lambda of the same shape as the one used to add, so that the same name is
        /// removed.
        /// </summary>
        public static void RemoveHandler<TSource, TProperty>(this TSource source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<TSource, TProperty>> propertyPath)
            where TSource : INotifyPropertyChanged
        {
            if (!(propertyPath.Body is MemberExpression memberExpr))
                throw new ArgumentException("propertyPath body does not return the value of a property.");

            RemoveHandler(source, handler, memberExpr.Member.Name);
        }

        public static void EnsureHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler)
        {
            // Removing first means that repeated calls leave a single registration rather than
            // stacking duplicates.
            source.RemoveHandler(handler);
            source.AddHandler(handler);
        }

        public static void EnsureHandler(this INotifyPropertyChanged source, EventHandler<PropertyChangedEventArgs> handler, string propertyName)
        {
            source.RemoveHandler(handler, propertyName);
            source.AddHandler(handler, propertyName);
        }

        /// <summary>
        /// Uses the same name rule as AddHandler, so x =&gt; x.A.B ensures a handler for "B".
        /// </summary>
        public static void EnsureHandler<TSource, TProperty>(this TSource source, EventHandler<PropertyChangedEventArgs> handler, Expression<Func<TSource, TProperty>> propertyPath)
            where TSource : INotifyPropertyChanged
        {
            if (!(propertyPath.Body is MemberExpression memberExpr))
                throw new ArgumentException("propertyPath body does not return the value of a property.");

            source.RemoveHandler(handler, memberExpr.Member.Name);
            source.AddHandler(handler, memberExpr.Member.Name);
        }
    }
}
