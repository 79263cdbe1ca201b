namespace DevExpress.Garsator.Gantt {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using DevExpress.Utils;
    using DevExpress.Utils.Serializing;
    using DevExpress.Garsator.Core;
    using DevExpress.Garsator.DXBinding;
    using DevExpress.Garsator.Editors.Internal;
    using DevExpress.Garsator.Grid;
    using DevExpress.Garsator.Grid.Native;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Mvvm.UI.Native;
    using DevExpress.Mvvm.Native;
    using DevExpress.Garsator.Core.Native;

    [LicenseProvider(typeof(DX_WPF_LicenseProvider))]
    [DXToolboxBrowsable(true)]
    [ToolboxTabName("DX.22.1: Data & Analytics")]
    public class GanttControl : TreeListControlBase {
        /// <summary>
        /// Outside code can only read BandsLayout; writes go through BandsLayoutPropertyKey via the
        /// internal setter that SetBandsLayout calls.
        /// </summary>
        [DPAccessModifier(MemberVisibility.Private, MemberVisibility.Private, false, NonBrowsable = true, SetterVisibility = MemberVisibility.Internal)]
        public static readonly DependencyProperty BandsLayoutProperty;
        static readonly DependencyPropertyKey BandsLayoutPropertyKey;
        public static readonly DependencyProperty ViewProperty;
        /// <summary>
        /// Registers View with a change callback and a coercion, and BandsLayout as read-only, with
        /// changes forwarded to OnBandsLayoutChanged on the instance. It also makes
        /// DetectNestedPropertyChanges default to true for this control and overrides the default
        /// style key.
        /// </summary>
        static GanttControl() {
            DevExpress.Mvvm.UI.Native.DependencyPropertyRegistrator<GanttControl>.New()
                .Register(nameof(View), out ViewProperty, (GanttView)null,
                DataControlBase.OnViewChanged,
                CoerceView)
                .Attributes(Attributes.DXDescription, Attributes.Category(nameof(View)), Attributes.DalratraSerializableProperty(DalratraSerializationVisibility.Content), Attributes.GridStoreAlwaysProperty())
                .RegisterReadOnly(nameof(BandsLayout), out BandsLayoutPropertyKey, out BandsLayoutProperty, (GanttControlBandsLayout)null, (gantt, o, n) => gantt.OnBandsLayoutChanged(o, n))
                .OverrideMetadata(DataControlBase.DetectNestedPropertyChangesProperty, true)
                .OverrideDefaultStyleKey();
        }
        /// <summary>
        /// Delegates coercion to the shared base routine and casts its result back to GanttView, so
        /// the strongly typed registration can use it.
        /// </summary>
        static GanttView CoerceView(GanttControl gantt, GanttView view) {
            return (GanttView)DataControlBase.OnCoerceView(gantt, view);
        }
        /// <summary>
        /// Reads come from viewCore, but writes go through the View dependency property so coercion
        /// and OnViewChanged still run. Assigning a view that is not a GanttView throws at the
        /// cast.
        /// </summary>
        internal override DataViewBase DataView { get { return viewCore; } set { View = (GanttView)value; } }
        public GanttControl() : base(null) { }
        [Description("Provides access to the column collection."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DalratraSerializableProperty(true, true, true), Category("Data"), GridStoreAlwaysProperty]
        public GanttColumnCollection Columns {
            // The cast holds because CreateColumns below is the factory that supplies ColumnsCore.
            get { return (GanttColumnCollection)ColumnsCore; }
        }
        [Description("Provides access to the GanttControl‘s band collection."), DesignerSerializationVisibility(DesignerSerializationVisibility.Content), DalratraSerializableProperty(true, true, true), Category("Data"), GridStoreAlwaysProperty]
        public ObservableCollectionCore<GanttControlBand> Bands {
            // The cast relies on CreateBands returning a BandCollection<GanttControlBand>.
            get { return (ObservableCollectionCore<GanttControlBand>)BandsCore; }
        }
        internal override IColumnCollection CreateColumns() {
            return new GanttColumnCollection(this);
        }
        protected internal override System.Type ColumnType { get { return typeof(GanttColumn); } }
        protected internal override System.Type BandType { get { return typeof(GanttControlBand); } }

        protected internal override BandBase CreateBand() {
            return new GanttControlBand();
        }
        /// <summary>
        /// The base supplies layouts built by CreateBandsLayout, so this cast matches that factory.
        /// </summary>
        protected internal override void SetBandsLayout(BandsLayoutBase newValue) {
            BandsLayout = (GanttControlBandsLayout)newValue;
        }
        protected override IBandsCollection CreateBands() {
            return new BandCollection<GanttControlBand>(this);
        }
        protected override BandsLayoutBase CreateBandsLayout() {
            return new GanttControlBandsLayout();
        }
        protected internal override bool RaiseAutoGeneratingColumn(ColumnBase columnBase) {
            var column = (GanttColumn)columnBase;
            var fieldName = columnBase.FieldName;
            GanttColumnBindingSource? bindingSource;
            // Dotted field names need extra checking. Take the field "Task.Name": among mappings
            // whose Path equals it, the first one whose AsPath is non-null accepts the name and
            // stops the loop. If only mappings with a null AsPath match, the column is refused. If
            // no mapping matches at all, failed stays false and lookup continues.
            if (fieldName.Contains('.')) {
                var failed = false;
                foreach (var mapping in GanttColumnBindingSources.All.Select(View.GetMappingData).Where(x => x.HasMapping && x.Path == fieldName))
                    if (mapping.AsPath() != null) {
                        failed = false;
                        break;
                    } else {
                        failed = true;
                    }
                if (failed) return false;
            }
            // The lookup order is calculated-column names first, then unbound-column names, then
            // the first column-source mapping whose path equals the field name.
            bindingSource = GanttView.GetMappingByCalculatedColumnFieldName(fieldName)
                ?? GanttView.GetMappingByUnboundColumnFieldName(fieldName)
                ?? View?.
                    GetColumnSourceMappings().
                    Where(x => x.MappingData.HasMapping && x.MappingData.AsPath() == fieldName).
                    Select(x => (GanttColumnBindingSource?)x.Mapping).FirstOrDefault();
            // A service-prefixed field with no resolved mapping is refused. Any other unresolved
            // field still goes on with BindTo set to null.
            if (!bindingSource.HasValue && fieldName.StartsWith(GanttView.GanttServiceColumnPrefix)) return false;
            column.BindTo = bindingSource;
            return base.RaiseAutoGeneratingColumn(columnBase);
        }
        /// <summary>
        /// Actions are computed before the base handles the new source, so the link processors are
        /// already reset by then. The refresh runs afterwards, and only when some action remains.
        /// </summary>
        protected override void OnItemsSourceChanged(object oldValue, object newValue) {
            var actions = OnViewItemsSourceChanged();
            base.OnItemsSourceChanged(oldValue, newValue);
            if (actions != GanttRefreshAction.None)
                actions.Refresh(View);
        }
        /// <summary>
        /// The reset's returned actions are discarded here. The workday duration given to the
        /// time-span mask options falls back to TimeSpan.Zero when View is null.
        /// </summary>
        protected internal override void OnViewChanged(DataViewBase oldValue, DataViewBase newValue) {
            OnViewItemsSourceChanged();
            base.OnViewChanged(oldValue, newValue);
            UpdateSatelliteSources();
            TimeSpanMaskGanttOptions.SetDayDuration(this, View.Return(x => x.ActualWorkdayDurationCache, () => TimeSpan.Zero));
        }
        /// <summary>
        /// Returns None without touching anything when View is null. Otherwise it clears the task
        /// links of both link processors and sets UseDefaultTaskMappings to null before
        /// UpdateUseDefaultTaskMappings runs.
        /// </summary>
        GanttRefreshAction OnViewItemsSourceChanged() {
            return View.Return(view => {
                view.PredecessorLinksProcessor.ResetTasksLink();
                view.ResourceLinksProcessor.ResetTasksLink();
                view.UseDefaultTaskMappings = null;
                // The DoRefresh flag is masked out, so a source or view change never requests an
                // initial refresh from here.
                var actions = GanttDataFlows.UpdateUseDefaultTaskMappings(view, false, this) & ~GanttRefreshAction.DoRefresh;
                // The navigation range is reset for every source or view change, whether or not
                // any refresh action remains.
                view.NavigationController.ResetRange();
                return actions;
            }, () => GanttRefreshAction.None);
        }
        /// <summary>
        /// Satellite sources are refreshed only after base initialization completes. OnViewChanged
        /// performs the same update when the view is replaced.
        /// </summary>
        public override void EndInit() {
            base.EndInit();
            UpdateSatelliteSources();
        }
        /// <summary>
        /// Does nothing when View is null, and otherwise asks the predecessor-link, resource and
        /// resource-link processors to update their sources in that order.
        /// </summary>
        void UpdateSatelliteSources() {
            View.Do(x => {
                x.PredecessorLinksProcessor.UpdateSourceIfNotLocked();
                x.ResourcesProcessor.UpdateSourceIfNotLocked();
                x.ResourceLinksProcessor.UpdateSourceIfNotLocked();
            });
        }
        /// <summary>
        /// The default view is a GanttView, which keeps the casts in View and DataView valid.
        /// </summary>
        protected internal override DataViewBase CreateDefaultView() {
            return new GanttView();
        }
        [Description("Gets or sets the GanttControl‘s view. This is a dependency property."), Category("View"), DalratraSerializableProperty(DalratraSerializationVisibility.Content), GridStoreAlwaysProperty]
        public GanttView View {
            get { return (GanttView)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public GanttControlBandsLayout BandsLayout {
            get { return (GanttControlBandsLayout)GetValue(BandsLayoutProperty); }
            internal set { this.SetValue(BandsLayoutPropertyKey, value); }
        }
    }
}
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.ComponentModel;
    using System.Windows;
    using DevExpress.Mvvm.UI.Native;

    /// <summary>
    /// Holds four field mappings for predecessor-link records, each a dependency property that
    /// defaults to null.
    /// </summary>
    public sealed class GanttPredecessorLinkMappings : Freezable<GanttPredecessorLinkMappings> {
        [Description("Specifies the data field from which the GanttControl should obtain the successor task. This is a dependency property.")]
        public Mapping Task { get { return (Mapping)GetValue(TaskProperty); } set { SetValue(TaskProperty, value); } }
        public static readonly DependencyProperty TaskProperty = DependencyProperty.Register(nameof(Task), typeof(Mapping), typeof(GanttPredecessorLinkMappings), new PropertyMetadata(null));
        [Description("Specifies the data field from which the GanttControl should obtain the predecessor task. This is a dependency property.")]
        public Mapping PredecessorTask { get { return (Mapping)GetValue(PredecessorTaskProperty); } set { SetValue(PredecessorTaskProperty, value); } }
        public static readonly DependencyProperty PredecessorTaskProperty = DependencyProperty.Register(nameof(PredecessorTask), typeof(Mapping), typeof(GanttPredecessorLinkMappings), new PropertyMetadata(null));
        [Description("Specifies the data field from which the GanttControl should obtain the link type. This is a dependency property.")]
        public Mapping LinkType { get { return (Mapping)GetValue(LinkTypeProperty); } set { SetValue(LinkTypeProperty, value); } }
        public static readonly DependencyProperty LinkTypeProperty = DependencyProperty.Register(nameof(LinkType), typeof(Mapping), typeof(GanttPredecessorLinkMappings), new PropertyMetadata(null));
        [Description("Specifies the data field from which the GanttControl should obtain the time lag (a TimeSpan object). This is a dependency property.")]
        public Mapping Lag { get { return (Mapping)GetValue(LagProperty); } set { SetValue(LagProperty, value); } }
        public static readonly DependencyProperty LagProperty = DependencyProperty.Register(nameof(Lag), typeof(Mapping), typeof(GanttPredecessorLinkMappings), new PropertyMetadata(null));
    }
}
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Text;
    using System.Windows.Data;
    using System.Windows.Markup;
    using DevExpress.Mvvm.Native;
    using DevExpress.Garsator.DXBinding;

    [TypeConverter(typeof(Mapping.MappingConverter))]
    public sealed class Mapping : FreezableBase {
        [DefaultValue(""), Description("Gets or sets the name of the data field the current object represents.")]
        public string Path {
            get { return path; }
            set { SetValue(ref path, value, nameof(Path)); }
        }
        IValueConverter converter;
        [Description("Gets or sets a value converter for the target property.")]
        public IValueConverter Converter {
            get { return converter; }
            set { SetValue(ref converter, value, nameof(Converter)); }
        }
        CultureInfo converterCulture;
        [Description("Gets or sets the culture in which to evaluate the converter.")]
        public CultureInfo ConverterCulture {
            get { return converterCulture; }
            set { SetValue(ref converterCulture, value, nameof(ConverterCulture)); }
        }
        object converterParameter;
        [Description("Gets or sets the parameter to pass to the Mapping.Converter.")]
        public object ConverterParameter {
            get { return converterParameter; }
            set { SetValue(ref converterParameter, value, nameof(ConverterParameter)); }
        }
        /// <summary>
        /// Freezing performs no extra work beyond the base class.
        /// </summary>
        protected override void FreezeCore() { }
        /// <summary>
        /// Builds a readable summary of the set properties, separated by commas, with converter and
        /// parameter values shown only as a question mark. With Path "Start" and a converter set,
        /// it gives "{Mapping Start, Converter = ?}"; with nothing set it gives "{Mapping}".
        /// </summary>
        public override string ToString() {
            var res = new StringBuilder("{Mapping");
            var first = true;
            Action<string> add = s => {
                if (!first)
                    res.Append(',');
                first = false;
                res.Append(' ');
                res.Append(s);
            };
            if (!string.IsNullOrEmpty(Path))
                add(Path);
            if (Converter != null)
                add("Converter = ?");
            if (ConverterParameter != null)
                add("ConverterParameter = ?");
            if (ConverterCulture != null)
                add("ConverterCulture = " + ConverterCulture.Name);
            res.Append('}');
            return res.ToString();
        }
        /// <summary>
        /// Lets a plain string be used wherever a Mapping is expected, producing a mapping with
        /// only Path set.
        /// </summary>
        public static implicit operator Mapping(string path) { return new Mapping() { Path = path }; }
        string path = string.Empty;

        /// <summary>
        /// Lets a string value from markup become a Mapping. Other source types fall back to the
        /// base TypeConverter, which rejects what it cannot convert.
        /// </summary>
        sealed class MappingConverter : TypeConverter {
            public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType) {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
                if (value is string path) return new Mapping() { Path = path };
                return base.ConvertFrom(context, culture, value);
            }
            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) {
                return true;
            }
            /// <summary>
            /// Rebuilds a mapping from the four named entries. An entry of the wrong type throws at
            /// its cast.
            /// </summary>
            public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues) {
                return new Mapping() {
                    Path = (string)propertyValues["Path"],
                    Converter = (IValueConverter)propertyValues["Converter"],
                    ConverterParameter = propertyValues["ConverterParameter"],
                    ConverterCulture = (CultureInfo)propertyValues["ConverterCulture"],
                };
            }
        }
    }
    /// <summary>
    /// A markup extension whose constructor argument becomes Path, while the remaining properties
    /// can be set as named arguments.
    /// </summary>
    public sealed class MappingExtension : DXMarkupExtensionBase {
        [DefaultValue("")]
        public string Path { get; set; } = string.Empty;
        public IValueConverter Converter { get; set; }
        public CultureInfo ConverterCulture { get; set; }
        public object ConverterParameter { get; set; }
        public MappingExtension(string path) { Path = path; }
        /// <summary>
        /// Each call creates a new Mapping, so separate uses never share an instance.
        /// </summary>
        protected override object ProvideValueCore() {
            return new Mapping() { Path = Path, Converter = Converter, ConverterCulture = ConverterCulture, ConverterParameter = ConverterParameter };
        }
    }
}
