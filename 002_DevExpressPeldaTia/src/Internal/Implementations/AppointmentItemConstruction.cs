using DevExpress.Utils;
namespace DevExpress.PeldaTia.Internal.Implementations {
	public partial class AppointmentItem {
		/// <summary>A new item of the given type: empty interval, no resource, no reminders.</summary>
		public AppointmentItem(AppointmentType type) {
			this.type = type;
			this.interval = TimeInterval.Empty;
			this.resourceIds = new AppointmentResourceIdCollection();
			this.resourceIds.Add(EmptyResourceId.Id);
			this.updateHelper = new BatchUpdateHelper(new AppointmentBatchUpdateHandler(this));
			this.customFields = new ItemCustomFieldCollection(this);
			SubscribeResourceIdEvents();
			SubscribeCustomFieldsEvents();
			CreateRecurrenceChain();
		}
	}
}
