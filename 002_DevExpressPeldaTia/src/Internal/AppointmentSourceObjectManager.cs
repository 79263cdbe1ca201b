/*
 * Loads appointments from a bound data source into the appointment storage and sorts each row by
 * its recurrence role. The base SourceObjectManager drives loading and calls LoadObjectCore once
 * per source object. Each row is filled in two passes. Recurrence essentials are read first, so a
 * duplicate recurrence exception can be caught before the full fill. Patterns and their exceptions
 * are linked through a dictionary keyed by recurrence info id. That cache lives for one load and
 * is emptied together with the items. Load errors go to the storage's RaiseLoadException and are
 * rethrown unless it reports them handled. A handled failure while sorting leaves an
 * InvalidAppointmentItem in the row's slot.
 */
#region Using Directives
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using DevExpress.PeldaTia.Native;
using System.Collections.Generic;
using DevExpress.PeldaTia.Internal.Implementations;
using DevExpress.PeldaTia.Data;
#endregion
namespace DevExpress.PeldaTia.Internal {
	#region AppointmentSourceObjectManager
	internal class AppointmentSourceObjectManager : SourceObjectManager<Appointment, AppointmentDataStorage, AppointmentMappingInfo, AppointmentCustomFieldMappingCollection, IAppointmentDataHelper> {
		public AppointmentSourceObjectManager(AppointmentDataStorage storage) : base(storage) {
		}
		public override AppointmentMappingInfo Mappings { get { return ItemStorage.Mappings; } }
		public override AppointmentCustomFieldMappingCollection CustomFieldMappings { get { return ItemStorage.CustomFieldMappings; } }
		internal override bool MappingsAreChanged { get { return ItemStorage.MappingsAreChanged; } }
		protected override string IdMappingName { get { return "Id"; } }
		protected override object OriginalSource { get { return ItemStorage.DataSource; } }
		AppointmentActualMappingCollection AppointmentActualMappings { get { return ActualMappings as AppointmentActualMappingCollection; } }
		/// <summary>
		/// Created on first use. It maps a recurrence info id to the pattern and exceptions seen so
		/// far in the current load.
		/// </summary>
		Dictionary<object, RecurrentAppointmentInfo> RecurrentAptCache { get { return recurrentAptCache ?? (recurrentAptCache = new Dictionary<object, RecurrentAppointmentInfo>()); } }
		bool CommitIdToDataSource { get { return Mappings.CommitIdToDataSource; } }
		Dictionary<object, RecurrentAppointmentInfo> recurrentAptCache;
		/// <summary>
		/// Returns null for a null id or an id not yet cached. It also returns null when the entry
		/// holds only exceptions, because then its Pattern is still unset.
		/// </summary>
		public Appointment FindPatternInLoadCache(object recurrenceInfoId) {
			if (recurrenceInfoId == null)
				return null;
			RecurrentAppointmentInfo info = RecurrentAptCache.Get(recurrenceInfoId);
			if (info == null)
				return null;
			return info.Pattern;
		}
		public void AddPatternToLoadCache(Appointment pattern) {
			// Keeps the first pattern registered for an id and ignores later ones.
			// SortOutAppointment, by contrast, always overwrites the Pattern.
			RecurrentAppointmentInfo cache = RecurrentAptCache.GetOrAdd(pattern.RecurrenceInfo.Id, () => new RecurrentAppointmentInfo());
			if (cache.Pattern == null)
				cache.Pattern = pattern;
		}
		protected override void ClearItems() {
			base.ClearItems();
			// The cache is cleared here as well, so ids from a previous load cannot link to
			// patterns that are no longer in the collection.
			RecurrentAptCache.Clear();
		}
		protected override ActualMappingCollection CreateActualMappingsCore() {
			return new AppointmentActualMappingCollection();
		}
		protected override void AddActualMappings() {
			AddMapping(AppointmentActualMappings, "TimeZoneId", Mappings.TimeZoneId, Mappings.TimeZoneIdConverter, Mappings.TimeZoneIdConversionBehavior);
			AddMapping(AppointmentActualMappings, "AllDay", Mappings.AllDay, Mappings.AllDayConverter, Mappings.AllDayConversionBehavior);
			AddMapping(AppointmentActualMappings, "Start", Mappings.Start, Mappings.StartConverter, Mappings.StartConversionBehavior);
			AddMapping(AppointmentActualMappings, "End", Mappings.End, Mappings.EndConverter, Mappings.EndConversionBehavior);
			AddMapping(AppointmentActualMappings, "Id", Mappings.AppointmentId, Mappings.AppointmentIdConverter, Mappings.AppointmentIdConversionBehavior);
			AddMapping(AppointmentActualMappings, "Subject", Mappings.Subject, Mappings.SubjectConverter, Mappings.SubjectConversionBehavior);
			AddMapping(AppointmentActualMappings, "Description", Mappings.Description, Mappings.DescriptionConverter, Mappings.DescriptionConversionBehavior);
			AddMapping(AppointmentActualMappings, "Location", Mappings.Location, Mappings.LocationConverter, Mappings.LocationConversionBehavior);
			// Label, Status and ResourceId are registered with a second name ("LabelKey",
			// "StatusKey", "ResourceIds"). GetUnboundActualMappings uses the same pairs, so the
			// bound and unbound sets stay parallel.
			AddMapping(AppointmentActualMappings, "Label", "LabelKey", Mappings.Label, Mappings.LabelConverter, Mappings.LabelConversionBehavior);
			AddMapping(AppointmentActualMappings, "Status", "StatusKey", Mappings.Status, Mappings.StatusConverter, Mappings.StatusConversionBehavior);
			AddMapping(AppointmentActualMappings, "ResourceId", "ResourceIds", Mappings.ResourceId, Mappings.ResourceIdConverter, Mappings.ResourceIdConversionBehavior);
			AddMapping(AppointmentActualMappings, "OriginalOccurrenceStart", Mappings.OriginalOccurrenceStart, Mappings.OriginalOccurrenceStartConverter, Mappings.OriginalOccurrenceStartConversionBehavior);
			AddMapping(AppointmentActualMappings, "OriginalOccurrenceEnd", Mappings.OriginalOccurrenceEnd, Mappings.OriginalOccurrenceEndConverter, Mappings.OriginalOccurrenceEndConversionBehavior);
			AddMapping(AppointmentActualMappings, "RecurrenceInfo", Mappings.RecurrenceInfo, Mappings.RecurrenceInfoConverter, Mappings.RecurrenceInfoConversionBehavior);
			AddMapping(AppointmentActualMappings, "Reminders", Mappings.ReminderInfo, Mappings.ReminderInfoConverter, Mappings.ReminderInfoConversionBehavior);
			AddMapping(AppointmentActualMappings, "Type", Mappings.Type, Mappings.TypeConverter, Mappings.TypeConversionBehavior);
			AddMapping(AppointmentActualMappings, "PercentComplete", Mappings.PercentComplete, Mappings.PercentCompleteConverter, Mappings.PercentCompleteConversionBehavior);
		}
		protected override ActualMappingCollection GetUnboundActualMappings() {
			AppointmentActualMappingCollection unboundMappings = new AppointmentActualMappingCollection();
			AddUnboundMapping(unboundMappings, "TimeZoneId");
			AddUnboundMapping(unboundMappings, "AllDay");
			AddUnboundMapping(unboundMappings, "Start");
			AddUnboundMapping(unboundMappings, "End");
			AddUnboundMapping(unboundMappings, "Id");
			AddUnboundMapping(unboundMappings, "Subject");
			AddUnboundMapping(unboundMappings, "Description");
			AddUnboundMapping(unboundMappings, "Location");
			AddUnboundMapping(unboundMappings, "Label", "LabelKey");
			AddUnboundMapping(unboundMappings, "Status", "StatusKey");
			AddUnboundMapping(unboundMappings, "ResourceId", "ResourceIds");
			AddUnboundMapping(unboundMappings, "OriginalOccurrenceStart");
			AddUnboundMapping(unboundMappings, "OriginalOccurrenceEnd");
			AddUnboundMapping(unboundMappings, "RecurrenceInfo");
			AddUnboundMapping(unboundMappings, "Reminders");
			AddUnboundMapping(unboundMappings, "Type");
			AddUnboundMapping(unboundMappings, "PercentComplete");
			return unboundMappings;
		}
		/// <summary>
		/// Returns null for a null or empty name and a dedicated mapping for each known field. Any
		/// unknown name becomes a custom field mapping.
		/// </summary>
		protected override MappingBase CreateMappingCore(string name) {
			if (string.IsNullOrEmpty(name))
				return null;
			switch (name) {
				case "Id":
					return new AppointmentIdMapping(CommitIdToDataSource);
				case "Start":
					// Start, End, the original occurrence bounds, RecurrenceInfo and TimeZoneId
					// mappings all receive the storage's DateTimeSavingMode.
					return new AppointmentStartMapping(ItemStorage.Storage.DateTimeSavingMode);
				case "End":
					return new AppointmentEndMapping(ItemStorage.Storage.DateTimeSavingMode);
				case "AllDay":
					return new AppointmentAllDayMapping();
				case "Subject":
					return new AppointmentSubjectMapping();
				case "Description":
					return new AppointmentDescriptionMapping();
				case "Location":
					return new AppointmentLocationMapping();
				case "Label":
					return new AppointmentLabelMapping();
				case "Status":
					return new AppointmentStatusMapping();
				case "ResourceId":
					// The ResourceId mapping is chosen by the ResourceSharing flag at the moment
					// the mapping is created.
					if (ItemStorage.ResourceSharing)
						return new AppointmentSharedResourceIdMapping();
					else
						return new AppointmentResourceIdMapping();
				case "OriginalOccurrenceStart":
					return new AppointmentOriginalOccurrenceStartMapping(ItemStorage.Storage.DateTimeSavingMode);
				case "OriginalOccurrenceEnd":
					return new AppointmentOriginalOccurrenceEndMapping(ItemStorage.Storage.DateTimeSavingMode);
				case "RecurrenceInfo":
					return new AppointmentRecurrenceInfoMapping(ItemStorage.Storage.DateTimeSavingMode);
				case "Reminders":
					return new AppointmentReminderInfoMapping();
				case "Type":
					return new AppointmentTypeMapping();
				case "TimeZoneId":
					return new AppointmentTimeZoneInfoMapping(ItemStorage.Storage.DateTimeSavingMode);
				case "PercentComplete":
					return new AppointmentPercentCompleteMapping();
			}
			return new AppointmentCustomFieldMapping();
		}
		protected override Appointment CreateObjectItem() {
			return new AppointmentItem();
		}
		/// <summary>
		/// First pass, taken only when recurrence is supported: read the recurrence fields so the
		/// type and recurrence id are known. If the row is an exception and the cached pattern
		/// already has an exception at the same recurrence index, the row goes into its slot as an
		/// InvalidAppointmentItem and loading of it stops. Second pass: fill the remaining fields,
		/// excluding recurrence when unsupported. Then attach the mappings and row, and sort the
		/// item into the collection.
		/// </summary>
		protected override void LoadObjectCore(object sourceObject, int index, bool replace) {
			AppointmentItem apt = (AppointmentItem)CreateObjectItemCore();
			apt.TimeZoneEngine = ItemStorage.Storage.TimeZoneEngine;
			if (ItemStorage.SupportsRecurrence) {
				object recurrenceTypeInfo = null;
				try {
					recurrenceTypeInfo = AppointmentActualMappings.FillRecurrenceEssential(apt, sourceObject);
					// Reminders start from an empty collection before the full fill.
					apt.CreateRemindersFromCollection(new ReminderCollection(), false, false);
				} catch (Exception e) {
					// When the handler reports the error handled, loading continues with whatever
					// fields were filled before the failure.
					if (!ItemStorage.RaiseLoadException(e))
						throw e;
				}
				if (apt.IsException) {
					Appointment pattern = FindPatternInLoadCache(apt.RecurrenceInfoId);
					if (pattern != null) {
						Appointment exception = pattern.FindException(apt.RecurrenceIndex);
						if (exception != null) {
							apt.ActualMappings = AppointmentActualMappings;
							InvalidAppointmentItem invalidAppointment = new InvalidAppointmentItem();
							invalidAppointment.AssignInternal(apt);
							invalidAppointment.RowHandle = sourceObject;
							PutItemToCollection(index, invalidAppointment, replace);
							return;
						}
					}
				}
			}
			try {
				// This runs whenever the duplicate check above did not end the load. For example,
				// a pattern row with SupportsRecurrence false is filled with
				// FillKind.ExceptRecurrence.
				AppointmentActualMappings.FillPersistentObject(apt, sourceObject, ItemStorage.SupportsRecurrence ? FillKind.All : FillKind.ExceptRecurrence);
			} catch (Exception e) {
				if (!ItemStorage.RaiseLoadException(e))
					throw e;
            }
			apt.ActualMappings = AppointmentActualMappings;
			apt.RowHandle = sourceObject;
			try {
				SortOutAppointment(apt, index, replace);
			} catch (Exception e) {
				if (!ItemStorage.RaiseLoadException(e))
					throw e;
				// The handled failure still fills the index. The row is kept as an
				// InvalidAppointmentItem copied from the partly loaded appointment and linked to
				// the same source object.
				InvalidAppointmentItem invalidAppointment = new InvalidAppointmentItem();
				invalidAppointment.AssignInternal(apt);
				invalidAppointment.RowHandle = sourceObject;
				PutItemToCollection(index, invalidAppointment, replace);
			}
		}
		protected override bool BeforeLoadObjects() {
			// The storage's auto-reloading event decides whether loading goes ahead. The
			// changed-mappings flag is cleared only when it does.
			bool result = ItemStorage.Storage.RaiseAppointmentCollectionAutoReloading();
			if (result)
				ItemStorage.MappingsAreChanged = false;
			return result;
		}
		protected override void AfterLoadObjects() {
			// Cached occurrences describe the previous data, so they are dropped after every load.
			if (ItemStorage.OccurrenceCache != null)
				ItemStorage.OccurrenceCache.Clear();
			if (BatchMode)
				ItemStorage.Storage.OnAppointmentsLoaded();
			// The loaded event is raised after every load, while OnAppointmentsLoaded is called
			// only in batch mode.
			ItemStorage.Storage.RaiseAppointmentCollectionLoaded();
		}
		protected override IAppointmentDataHelper CreateDataHelper(DataTable dataTable) {
			return new AppointmentDataTableDataHelper(dataTable);
		}
		protected override IAppointmentDataHelper CreateDataHelper(IEnumerable enumerable) {
			return new AppointmentEnumerableDataHelper(enumerable);
		}
		protected override IAppointmentDataHelper CreateDataHelper(BindingSource source, string dataMember) {
			return new AppointmentBindingSourceDataHelper(source, dataMember, this);
		}
		protected override IAppointmentDataHelper CreateDataHelper(System.ComponentModel.ITypedList typedList) {
			return new AppointmentTypedListDataHelper(typedList);
		}
		protected override void PutItemToCollection(int index, Appointment apt, bool replace) {
			if (replace)
				ItemStorage.Items.SetItemValue(index, apt);
			else
				ItemStorage.Items.Insert(index, apt);
		}
		protected override object RaiseCreateSourceObject(Appointment item) {
			return ItemStorage.Storage.RaiseCreateSourceObject(item);
		}
		/// <summary>
		/// Returns true when the compatibility setting keeps data source objects for occurrences.
		/// Otherwise an occurrence gets a source object only while an insertion context is active,
		/// and every other type always gets one.
		/// </summary>
		protected override bool ShouldCreateSourceObject(Appointment item) {
			if (SchedulerCompatibility.StoreDataSourceObjectsInOccurrences)
				return true;
			if (!InsertionContext.IsActive && item.Type == AppointmentType.Occurrence)
				return false;
			return true;
		}
		/// <summary>
		/// Normal appointments and occurrences are stored as they are. A pattern replaces the
		/// Pattern of its cache entry. A changed or deleted occurrence removes the entry's pattern
		/// from the storage Tree, is added to the entry's exceptions and is stored. For example, a
		/// pattern row followed by its changed occurrence leaves both in the collection, with the
		/// pattern out of the Tree. Any other type is disposed and nothing is placed at index.
		/// </summary>
		void SortOutAppointment(AppointmentItem apt, int index, bool replace) {
			switch (apt.Type) {
				case AppointmentType.Normal:
				case AppointmentType.Occurrence:
					PutItemToCollection(index, apt, replace);
					break;
				case AppointmentType.Pattern:
					object id = apt.RecurrenceInfoId;
					RecurrentAppointmentInfo info = RecurrentAptCache.GetOrAdd(id, () => new RecurrentAppointmentInfo());
					info.Pattern = apt;
					PutItemToCollection(index, apt, replace);
					break;
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence:
					id = apt.RecurrenceInfoId;
					info = RecurrentAptCache.GetOrAdd(id, () => new RecurrentAppointmentInfo());
					ItemStorage.Tree.Remove(info.Pattern);
					info.AddException(apt);
					PutItemToCollection(index, apt, replace);
					break;
				default:
					apt.Dispose();
					break;
			}
		}
	}
	#endregion
}
