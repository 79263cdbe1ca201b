// Stand-in for DevExpress.Mvvm.UI.Native (outside assembly, not served): fluent dependency property registration,
// Freezable<T> and Control<T>. It registers through the WPF DependencyProperty API.
using System;
using System.Linq.Expressions;
using System.Windows;

namespace DevExpress.Mvvm.UI.Native {
    public abstract class Freezable<T> : Freezable where T : Freezable<T>, new() {
        protected override Freezable CreateInstanceCore() => new T();
    }
    public class Control<T> : System.Windows.Controls.Control where T : Control<T> { }
    public sealed class DependencyPropertyRegistrator<T> where T : class {
        public static DependencyPropertyRegistrator<T> New() => new DependencyPropertyRegistrator<T>();
        DependencyPropertyRegistrator() { }
        static string NameOf(LambdaExpression property) => ((MemberExpression)property.Body).Member.Name;
        static PropertyChangedCallback Callback<TProperty>(Action<T, TProperty, TProperty> changed) =>
            changed == null ? null : new PropertyChangedCallback((d, e) => changed(d as T, (TProperty)e.OldValue, (TProperty)e.NewValue));
        static PropertyChangedCallback Callback(Action<T> changed) =>
            changed == null ? null : new PropertyChangedCallback((d, e) => changed(d as T));
        static PropertyMetadata Metadata(object defaultValue, PropertyChangedCallback changed, FrameworkPropertyMetadataOptions options) =>
            new FrameworkPropertyMetadata(defaultValue, options, changed);

        DependencyPropertyRegistrator<T> RegisterCore<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, PropertyChangedCallback changed, FrameworkPropertyMetadataOptions options) {
            property = DependencyProperty.Register(name, typeof(TProperty), typeof(T), Metadata(defaultValue, changed, options));
            return this;
        }
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue = default(TProperty), FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(name, out property, defaultValue, null, options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(name, out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(name, out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyProperty property, TProperty defaultValue = default(TProperty), FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, null, options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyProperty property, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<TProperty>> getter, out DependencyProperty property, TProperty defaultValue = default(TProperty), FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, null, options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<TProperty>> getter, out DependencyProperty property, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<TProperty>> getter, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<TProperty>> getter, out DependencyProperty property, Action<T> changed) =>
            RegisterCore(NameOf(getter), out property, default(TProperty), Callback(changed), FrameworkPropertyMetadataOptions.None);

        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyProperty property, Action<T> changed) =>
            RegisterCore(NameOf(getter), out property, default(TProperty), Callback(changed), FrameworkPropertyMetadataOptions.None);
        static CoerceValueCallback Coerce<TProperty>(Func<T, TProperty, TProperty> coerce) =>
            coerce == null ? null : new CoerceValueCallback((d, v) => coerce(d as T, (TProperty)v));
        DependencyPropertyRegistrator<T> RegisterCore<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, PropertyChangedCallback changed, CoerceValueCallback coerce, FrameworkPropertyMetadataOptions options) {
            property = DependencyProperty.Register(name, typeof(TProperty), typeof(T), new FrameworkPropertyMetadata(defaultValue, options, changed, coerce));
            return this;
        }
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, Action<T> changed, Func<T, TProperty, TProperty> coerce, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(name, out property, defaultValue, Callback(changed), Coerce(coerce), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, Func<T, TProperty, TProperty> coerce, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(name, out property, defaultValue, Callback(changed), Coerce(coerce), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, Func<T, TProperty, TProperty> coerce, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, Callback(changed), Coerce(coerce), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyProperty property, TProperty defaultValue, Action<T> changed, Func<T, TProperty, TProperty> coerce, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterCore(NameOf(getter), out property, defaultValue, Callback(changed), Coerce(coerce), options);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, Func<T, TProperty, TProperty> coerce) =>
            RegisterCore(name, out property, defaultValue, null, Coerce(coerce), FrameworkPropertyMetadataOptions.None);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, PropertyChangedCallback changed) =>
            RegisterCore(name, out property, defaultValue, changed, null, FrameworkPropertyMetadataOptions.None);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, PropertyChangedCallback changed, Func<T, TProperty, TProperty> coerce) =>
            RegisterCore(name, out property, defaultValue, changed, Coerce(coerce), FrameworkPropertyMetadataOptions.None);
        public DependencyPropertyRegistrator<T> Register<TProperty>(string name, out DependencyProperty property, TProperty defaultValue, PropertyChangedCallback changed, CoerceValueCallback coerce) =>
            RegisterCore(name, out property, defaultValue, changed, coerce, FrameworkPropertyMetadataOptions.None);
        public DependencyPropertyRegistrator<T> AddOwner(ref DependencyProperty property, DependencyProperty source) {
            property = source.AddOwner(typeof(T));
            return this;
        }

        DependencyPropertyRegistrator<T> RegisterReadOnlyCore<TProperty>(string name, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, PropertyChangedCallback changed, FrameworkPropertyMetadataOptions options) {
            key = DependencyProperty.RegisterReadOnly(name, typeof(TProperty), typeof(T), Metadata(defaultValue, changed, options));
            property = key.DependencyProperty;
            return this;
        }
        public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(string name, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterReadOnlyCore(name, out key, out property, defaultValue, null, options);
        public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(string name, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterReadOnlyCore(name, out key, out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(string name, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterReadOnlyCore(name, out key, out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterReadOnlyCore(NameOf(getter), out key, out property, defaultValue, null, options);
        public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterReadOnlyCore(NameOf(getter), out key, out property, defaultValue, Callback(changed), options);
        public DependencyPropertyRegistrator<T> RegisterReadOnly<TProperty>(Expression<Func<T, TProperty>> getter, out DependencyPropertyKey key, out DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterReadOnlyCore(NameOf(getter), out key, out property, defaultValue, Callback(changed), options);

        /// <summary>
        /// The name comes from the static getter: "GetItemKind" registers "ItemKind".
        /// </summary>
        public DependencyPropertyRegistrator<T> RegisterAttached<TTarget, TProperty>(string getterName, out DependencyProperty property, TProperty defaultValue, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
            var name = getterName.StartsWith("Get", StringComparison.Ordinal) ? getterName.Substring(3) : getterName;
            property = DependencyProperty.RegisterAttached(name, typeof(TProperty), typeof(T), Metadata(defaultValue, null, options));
            return this;
        }
        public DependencyPropertyRegistrator<T> RegisterAttached<TTarget, TProperty>(Expression<Func<TTarget, TProperty>> getter, out DependencyProperty property, TProperty defaultValue, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) =>
            RegisterAttached<TTarget, TProperty>(((MethodCallExpression)getter.Body).Method.Name, out property, defaultValue, options);

        public DependencyPropertyRegistrator<T> AddOwner<TProperty>(ref DependencyProperty property, DependencyProperty source, TProperty defaultValue = default(TProperty), FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
            property = source.AddOwner(typeof(T), Metadata(defaultValue, null, options));
            return this;
        }
        public DependencyPropertyRegistrator<T> AddOwner<TProperty>(ref DependencyProperty property, DependencyProperty source, TProperty defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
            property = source.AddOwner(typeof(T), Metadata(defaultValue, Callback(changed), options));
            return this;
        }

        public DependencyPropertyRegistrator<T> OverrideMetadata(DependencyProperty property, object defaultValue) {
            property.OverrideMetadata(typeof(T), new FrameworkPropertyMetadata(defaultValue));
            return this;
        }
        public DependencyPropertyRegistrator<T> OverrideMetadata(DependencyProperty property, Action<T> changed) {
            property.OverrideMetadata(typeof(T), new FrameworkPropertyMetadata(Callback(changed)));
            return this;
        }
        public DependencyPropertyRegistrator<T> OverrideMetadata(DependencyProperty property, object defaultValue, Action<T> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
            property.OverrideMetadata(typeof(T), Metadata(defaultValue ?? property.DefaultMetadata.DefaultValue, Callback(changed), options));
            return this;
        }
        public DependencyPropertyRegistrator<T> OverrideMetadata<TProperty>(DependencyProperty property, Action<T, TProperty, TProperty> changed) {
            property.OverrideMetadata(typeof(T), new FrameworkPropertyMetadata(Callback(changed)));
            return this;
        }
        public DependencyPropertyRegistrator<T> OverrideMetadata<TProperty>(DependencyProperty property, TProperty defaultValue, Action<T, TProperty, TProperty> changed, FrameworkPropertyMetadataOptions options = FrameworkPropertyMetadataOptions.None) {
            property.OverrideMetadata(typeof(T), Metadata(defaultValue, Callback(changed), options));
            return this;
        }
        /// <summary>
        /// Fixes the property's default for this type; the value can still be set.
        /// </summary>
        public DependencyPropertyRegistrator<T> FixPropertyValue(DependencyProperty property, object value) {
            property.OverrideMetadata(typeof(T), new FrameworkPropertyMetadata(value));
            return this;
        }
        public DependencyPropertyRegistrator<T> OverrideDefaultStyleKey() {
            ((DependencyProperty)typeof(FrameworkElement).GetField("DefaultStyleKeyProperty", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).OverrideMetadata(typeof(T), new FrameworkPropertyMetadata(typeof(T)));
            return this;
        }
    }
}
