/*
 * Builds, once per view, the descriptors that bind Gantt rows and their satellite items to the
 * data source. Each of the four Initialize methods creates one data accessor and shares it among
 * every mapping it builds. Task mappings get a calculated field name and defer to CanCalculate.
 * Predecessor-link, resource and resource-link mappings get no calculated field and a predicate
 * that returns false. Each satellite source ends with a SatelliteItemsProcessor that wraps source
 * items into data objects and receives the callbacks that bind, unbind and update them.
 */
namespace DevExpress.Garsator.Gantt {
    using System;
    using System.Collections;
    using System.Linq;
    using System.Windows.Media;
    using DevExpress.Data;
    using DevExpress.Mvvm.Gantt;
    using DevExpress.Mvvm.Native;
    using DevExpress.Garsator.Gantt.Native;
    using DevExpress.Garsator.Grid;

    /// <summary>
    /// Builds the mapping data of tasks, predecessor links, resources and resource links, and the
    /// processors of the three satellite sources, from the getters and setters of the other pieces.
    /// Each mapping reads its Mapping property, falls back to the name of the matching property of
    /// the default data classes (GanttTask, GanttPredecessorLink, GanttResource, GanttResourceLink),
    /// and uses the reserved "DX$Gantt" field names for its unbound and calculated columns.
    /// </summary>
    public partial class GanttView {
        /// <summary>
        /// Gives each processor the full list of values of its column-binding enum, as a typed
        /// array instead of the untyped Array that Enum.GetValues returns.
        /// </summary>
        static TSource[] AllValues<TSource>() => (TSource[])Enum.GetValues(typeof(TSource));

        /// <summary>
        /// Wraps the task-specific arguments. For example, the name "StartDate" gives the unbound
        /// field "DX$GanttStartDate" and the calculated field "DX$GanttCalcStartDate". The
        /// incompatibility check always returns false for tasks.
        /// </summary>
        MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, TValue> TaskMapping<TValue>(GanttColumnBindingSource source, TaskMappingsChange change, GanttNode.Changes itemChange,
                string defaultMappingName, string name, UnboundColumnType unboundType, DataAccessor<GanttNode> accessor, Func<Mapping> getMapping, Func<GanttNode, TValue> defaultValue, Action<GanttNode, TValue> setValue, Func<object, TValue> convert) {
            return new MappingData<GanttNode, GanttColumnBindingSource, TaskMappingsChange, GanttNode.Changes, TValue>(source, change, itemChange,
                defaultMappingName, "DX$Gantt" + name, unboundType, "DX$GanttCalc" + name,
                accessor, getMapping, defaultValue, setValue, convert, () => false, x => this.CanCalculate(x));
        }
        /// <summary>
        /// Every task mapping, both field-name descriptors and the three selectors share the single
        /// node accessor created on the next line.
        /// </summary>
        void InitializeTaskMappings() {
            var accessor = DataAccessor.CreateNodeAccessor(this);
            // Unmapped start dates default to null. Source values go through ToDateTime, so a
            // value that does not convert becomes a null date rather than an error.
            TaskStartDateMappingData = TaskMapping<DateTime?>(GanttColumnBindingSource.StartDate, TaskMappingsChange.StartDate, GanttNode.Changes.StartDate,
                nameof(GanttTask.StartDate), "StartDate", UnboundColumnType.DateTime, accessor, GetStartDateMapping, _ => null, (x, v) => x.StartDate = v, x => x.ToDateTime());
            TaskFinishDateMappingData = TaskMapping<DateTime?>(GanttColumnBindingSource.FinishDate, TaskMappingsChange.FinishDate, GanttNode.Changes.FinishDate,
                nameof(GanttTask.FinishDate), "FinishDate", UnboundColumnType.DateTime, accessor, GetFinishDateMapping, _ => null, (x, v) => x.FinishDate = v, x => x.ToDateTime());
            // Duration passes no default mapping name, and neither does BaselineDuration. Its
            // unbound column is typed Object, and a null conversion result becomes TimeSpan.Zero,
            // the same value as the default.
            TaskDurationMappingData = TaskMapping<TimeSpan>(GanttColumnBindingSource.Duration, TaskMappingsChange.Duration, GanttNode.Changes.Duration,
                null, "Duration", UnboundColumnType.Object, accessor, GetDurationMapping, _ => TimeSpan.Zero, (x, v) => x.Duration = v, x => x.ToTimeSpan() ?? TimeSpan.Zero);
            // Progress uses a Decimal unbound column. A source value that ToProgress cannot
            // convert counts as 0.
            TaskProgressMappingData = TaskMapping<double>(GanttColumnBindingSource.Progress, TaskMappingsChange.Progress, GanttNode.Changes.Progress,
                nameof(GanttTask.Progress), "Progress", UnboundColumnType.Decimal, accessor, GetProgressMapping, _ => 0d, (x, v) => x.Progress = v, x => GanttConvert.ToProgress(x) ?? 0d);
            // The null-conditional ToString keeps a null source value null instead of throwing.
            TaskNameMappingData = TaskMapping<string>(GanttColumnBindingSource.Name, TaskMappingsChange.Name, GanttNode.Changes.Name,
                nameof(GanttTask.Name), "Name", UnboundColumnType.String, accessor, GetNameMapping, _ => null, (x, v) => x.Name = v, x => x?.ToString());
            // The baseline mappings read the BaselineStartDate, BaselineFinishDate and
            // BaselineDuration properties directly through lambdas. The other task mappings use
            // getter methods.
            TaskBaselineStartDateMappingData = TaskMapping<DateTime?>(GanttColumnBindingSource.BaselineStartDate, TaskMappingsChange.BaselineStartDate, GanttNode.Changes.BaselineStartDate,
                nameof(GanttTask.BaselineStartDate), "BaselineStartDate", UnboundColumnType.DateTime, accessor, () => BaselineStartDateMapping, _ => null, (x, v) => x.BaselineStartDate = v, x => x.ToDateTime());
            TaskBaselineFinishDateMappingData = TaskMapping<DateTime?>(GanttColumnBindingSource.BaselineFinishDate, TaskMappingsChange.BaselineFinishDate, GanttNode.Changes.BaselineFinishDate,
                nameof(GanttTask.BaselineFinishDate), "BaselineFinishDate", UnboundColumnType.DateTime, accessor, () => BaselineFinishDateMapping, _ => null, (x, v) => x.BaselineFinishDate = v, x => x.ToDateTime());
            TaskBaselineDurationMappingData = TaskMapping<TimeSpan>(GanttColumnBindingSource.BaselineDuration, TaskMappingsChange.BaselineDuration, GanttNode.Changes.BaselineDuration,
                null, "BaselineDuration", UnboundColumnType.Object, accessor, () => BaselineDurationMapping, _ => TimeSpan.Zero, (x, v) => x.BaselineDuration = v, x => x.ToTimeSpan() ?? TimeSpan.Zero);
            // The key and parent field names fall back to "Id" and "ParentId". Both share the
            // validator getter that checks the tree list is not self-reference.
            TaskKeyFieldNameData = new FieldNameData<TaskMappingsChange>(TaskMappingsChange.Key, NodeValidatorHelper_TreeListViewKeyFieldName_Getter, () => nameof(GanttTask.Id), NodeValidatorHelper_TreeListViewIsNotSelfReference_Getter);
            TaskParentFieldNameData = new FieldNameData<TaskMappingsChange>(TaskMappingsChange.Parent, NodeValidatorHelper_TreeListViewParentFieldName_Getter, () => nameof(GanttTask.ParentId), NodeValidatorHelper_TreeListViewIsNotSelfReference_Getter);
            // Child nodes use no unbound field, and their default is Right(null), meaning neither
            // a default path nor a selector. The update callback does nothing, the getter returns
            // null and the setter ignores its value.
            TaskChildNodesSelectorData = new SelectorData<TaskMappingsChange, IChildNodesSelector>(TaskMappingsChange.ChildNodes, null, accessor,
                ChildNodesPath_Getter, ChildNodesSelector_Getter, (selector, item) => selector.SelectChildren(item),
                () => Either<string, IChildNodesSelector>.Right(null), NodeValidatorHelper_TreeListViewIsNotChildNodesSelector_Getter, _ => { }, _ => null, (node, value) => { });
            // The default here is Left("PredecessorLinks"), a path, and the unbound field is
            // "DX$GanttPredecessorLinks". The last three callbacks update a node's link source and
            // get and set its predecessor items.
            TaskPredecessorLinksSelectorData = new SelectorData<TaskMappingsChange, IPredecessorLinksSelector>(TaskMappingsChange.PredecessorLinks, "DX$GanttPredecessorLinks", accessor,
                PredecessorLinksProcessor_PredecessorLinksPath_Getter, PredecessorLinksProcessor_PredecessorLinksSelector_Getter, (selector, item) => selector.SelectLinks(item),
                () => Either<string, IPredecessorLinksSelector>.Left(nameof(GanttTask.PredecessorLinks)), () => false,
                PredecessorLinksProcessor_UpdateNodeLinksSource, PredecessorLinksView_GetPredecessorItems, PredecessorLinksView_SetPredecessorItems);
            // This mirrors the predecessor-link selector with the "ResourceLinks" path and the
            // "DX$GanttResourceLinks" field. Path and selector are read straight from the view's
            // properties.
            TaskResourceLinksSelectorData = new SelectorData<TaskMappingsChange, IResourceLinksSelector>(TaskMappingsChange.ResourceLinks, "DX$GanttResourceLinks", accessor,
                () => ResourceLinksPath, () => ResourceLinksSelector, (selector, item) => selector.SelectResourceLinks(item),
                () => Either<string, IResourceLinksSelector>.Left(nameof(GanttTask.ResourceLinks)), () => false,
                UpdateNodeResourceLinksSource, GetResourceLinksSource, SetResourceLinksSource);
        }
        /// <summary>
        /// The local Link helper concatenates the enum value's name: for example,
        /// GanttPLColumnBindingSource.Lag gives "DX$GanttPLLag". The constant default value is
        /// wrapped as a lambda that ignores its node.
        /// </summary>
        void InitializePredecessorLinkMappings() {
            var accessor = DataAccessor.CreateConnectorDataAccessor(this);
            MappingData<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttConnectorData.Changes, TValue> Link<TValue>(GanttPLColumnBindingSource source, PredecessorLinkMappingsChange change, GanttConnectorData.Changes itemChange,
                    string defaultMappingName, Func<Mapping> getMapping, TValue defaultValue, Action<GanttConnectorData, TValue> setValue, Func<object, TValue> convert, Func<bool> incompatible) =>
                new MappingData<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttConnectorData.Changes, TValue>(source, change, itemChange,
                    defaultMappingName, "DX$GanttPL" + source, UnboundColumnType.Object, null, accessor, getMapping, _ => defaultValue, setValue, convert, incompatible, _ => false);
            // The task side of a link has no default mapping name, and its value passes through
            // unconverted. Only this mapping uses a real incompatibility condition,
            // PredecessorLinks_Task_Condition.
            PredecessorLinkTaskMappingData = Link<object>(GanttPLColumnBindingSource.Task, PredecessorLinkMappingsChange.Task, GanttConnectorData.Changes.Task,
                null, PredecessorLinks_Task_Getter, null, (x, v) => x.Task = v, x => x, PredecessorLinks_Task_Condition);
            PredecessorLinkPredecessorTaskMappingData = Link<object>(GanttPLColumnBindingSource.PredecessorTask, PredecessorLinkMappingsChange.PredecessorTask, GanttConnectorData.Changes.PredecessorTask,
                nameof(GanttPredecessorLink.PredecessorTask), PredecessorLinks_PredecessorTask_Getter, null, (x, v) => x.PredecessorTask = v, x => x, () => false);
            // FinishToStart serves both as the unmapped default and as the result when
            // ToPredecessorLinkType returns null.
            PredecessorLinkLinkTypeMappingData = Link<PredecessorLinkType>(GanttPLColumnBindingSource.LinkType, PredecessorLinkMappingsChange.LinkType, GanttConnectorData.Changes.LinkType,
                nameof(GanttPredecessorLink.LinkType), PredecessorLinks_LinkType_Getter, PredecessorLinkType.FinishToStart, (x, v) => x.LinkType = v, x => GanttConvert.ToPredecessorLinkType(x) ?? PredecessorLinkType.FinishToStart, () => false);
            PredecessorLinkLagMappingData = Link<TimeSpan>(GanttPLColumnBindingSource.Lag, PredecessorLinkMappingsChange.Lag, GanttConnectorData.Changes.Lag,
                nameof(GanttPredecessorLink.Lag), PredecessorLinks_Lag_Getter, TimeSpan.Zero, (x, v) => x.Lag = v, x => x.ToTimeSpan() ?? TimeSpan.Zero, () => false);
            // Each source item is wrapped in a new GanttConnectorData. Change flags from several
            // mappings are merged with a bitwise OR, so a Lag change and a LinkType change report
            // together as one combined value. The node lambda hands each task's own
            // predecessor-links processor to this one.
            PredecessorLinksProcessor = new SatelliteItemsProcessor<GanttConnectorData, GanttPLColumnBindingSource, PredecessorLinkMappingsChange, GanttPredecessorLink>(this,
                PredecessorLinks_ItemsSource_Getter, x => new GanttConnectorData(x), x => this.BindConnectorData(x), x => this.UnbindConnectorData(x), (x, name) => this.UpdateConnectorData(x, name),
                AllValues<GanttPLColumnBindingSource>, PredecessorLinks_MappingData_Getter, GetPLMappingByUnboundColumnFieldName, PredecessorLinks_SelectorData_Getter,
                PredecessorLinks_ActualMappings_Getter, PredecessorLinks_MappingOnSourceUpdate_Getter, (a, b) => a | b,
                PredecessorLinks_OnUpdate_Setter, node => node.PredecessorLinksProcessor, PredecessorLinks_Attach_Setter);
        }
        /// <summary>
        /// Resource mappings default to default(TValue), which is null for the string, object and
        /// Color? values used below.
        /// </summary>
        void InitializeResourceMappings() {
            var accessor = DataAccessor.CreateResourceDataAccessor(this);
            MappingData<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResourceData.Changes, TValue> Resource<TValue>(GanttRColumnBindingSource source, ResourceMappingsChange change, GanttResourceData.Changes itemChange,
                    string defaultMappingName, Func<Mapping> getMapping, Action<GanttResourceData, TValue> setValue, Func<object, TValue> convert) =>
                new MappingData<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResourceData.Changes, TValue>(source, change, itemChange,
                    defaultMappingName, "DX$GanttR" + source, UnboundColumnType.Object, null, accessor, getMapping, _ => default(TValue), setValue, convert, () => false, _ => false);
            ResourceNameMappingData = Resource<string>(GanttRColumnBindingSource.Name, ResourceMappingsChange.Name, GanttResourceData.Changes.Name,
                nameof(GanttResource.Name), Resources_Name_Getter, (x, v) => x.Name = v, x => x?.ToString());
            // The key falls back to the Id property and is stored as the raw source value without
            // conversion.
            ResourceKeyMappingData = Resource<object>(GanttRColumnBindingSource.Key, ResourceMappingsChange.Key, GanttResourceData.Changes.Key,
                nameof(GanttResource.Id), Resources_Key_Getter, (x, v) => x.Key = v, x => x);
            ResourceColorMappingData = Resource<Color?>(GanttRColumnBindingSource.Color, ResourceMappingsChange.Color, GanttResourceData.Changes.Color,
                nameof(GanttResource.Color), Resources_Color_Getter, (x, v) => x.Color = v, GanttConvert.ToColor);
            // Unlike the two link processors, this one passes null for selector data and for the
            // per-node processor. It also supplies an empty list of mappings to apply when the
            // source updates.
            ResourcesProcessor = new SatelliteItemsProcessor<GanttResourceData, GanttRColumnBindingSource, ResourceMappingsChange, GanttResource>(this,
                Resources_ItemsSource_Getter, x => new GanttResourceData(x), x => this.BindResourceData(x), x => this.UnbindResourceData(x), (x, name) => this.UpdateResourceData(x, name),
                AllValues<GanttRColumnBindingSource>, Resources_MappingData_Getter, GetRMappingByUnboundColumnFieldName, () => null,
                Resources_ActualMappings_Getter, () => Enumerable.Empty<IMappingData<ResourceMappingsChange>>(), (a, b) => a | b,
                Resources_OnUpdate_Setter, null, Resources_Attach_Setter);
        }
        /// <summary>
        /// This has the same structure as the predecessor-link setup, using the "DX$GanttRL" prefix
        /// and the resource-link accessor.
        /// </summary>
        void InitializeResourceLinkMappings() {
            var accessor = DataAccessor.CreateResourceLinkDataAccessor(this);
            MappingData<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLinkData.Changes, TValue> Link<TValue>(GanttRLColumnBindingSource source, ResourceLinkMappingsChange change, GanttResourceLinkData.Changes itemChange,
                    string defaultMappingName, Func<Mapping> getMapping, TValue defaultValue, Action<GanttResourceLinkData, TValue> setValue, Func<object, TValue> convert, Func<bool> incompatible) =>
                new MappingData<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLinkData.Changes, TValue>(source, change, itemChange,
                    defaultMappingName, "DX$GanttRL" + source, UnboundColumnType.Object, null, accessor, getMapping, _ => defaultValue, setValue, convert, incompatible, _ => false);
            ResourceLinkTaskMappingData = Link<object>(GanttRLColumnBindingSource.Task, ResourceLinkMappingsChange.Task, GanttResourceLinkData.Changes.Task,
                null, ResourceLinks_Task_Getter, null, (x, v) => x.Task = v, x => x, ResourceLinks_Task_Condition);
            ResourceLinkResourceMappingData = Link<object>(GanttRLColumnBindingSource.Resource, ResourceLinkMappingsChange.Resource, GanttResourceLinkData.Changes.Resource,
                nameof(GanttResourceLink.Resource), ResourceLinks_Resource_Getter, null, (x, v) => x.Resource = v, x => x, () => false);
            // Allocation defaults to 1, and a value that ToPercentage cannot convert also becomes
            // 1. This matches the 1 that EditableResourceLinkData uses for a resource not yet
            // linked.
            ResourceLinkAllocationPercentageMappingData = Link<double>(GanttRLColumnBindingSource.AllocationPercentage, ResourceLinkMappingsChange.AllocationPercentage, GanttResourceLinkData.Changes.AllocationPercentage,
                nameof(GanttResourceLink.AllocationPercentage), ResourceLinks_AllocationPercentage_Getter, 1d, (x, v) => x.AllocationPercentage = v, x => GanttConvert.ToPercentage(x) ?? 1d, () => false);
            // Each source item is wrapped in a GanttResourceLinkData, and change flags are merged
            // with a bitwise OR. The node lambda hands each task's own resource-links processor to
            // this one.
            ResourceLinksProcessor = new SatelliteItemsProcessor<GanttResourceLinkData, GanttRLColumnBindingSource, ResourceLinkMappingsChange, GanttResourceLink>(this,
                ResourceLinks_ItemsSource_Getter, x => new GanttResourceLinkData(x), x => this.BindResourceLinkData(x), x => this.UnbindResourceLinkData(x), (x, name) => this.UpdateResourceLinkData(x, name),
                AllValues<GanttRLColumnBindingSource>, ResourceLinks_MappingData_Getter, GetRLMappingByUnboundColumnFieldName, ResourceLinks_SelectorData_Getter,
                ResourceLinks_ActualMappings_Getter, ResourceLinks_MappingOnSourceUpdate_Getter, (a, b) => a | b,
                ResourceLinks_OnUpdate_Setter, node => node.ResourceLinksProcessor, ResourceLinks_Attach_Setter);
        }
    }
}
