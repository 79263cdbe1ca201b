using DevExpress.Utils;
namespace DevExpress.PeldaTia.Internal.Implementations {
	public partial class AppointmentItem {
		/// <summary>A new item of the given type: empty interval, no resource, no reminders; ready, so the storage announces it as inserted when it is added.</summary>
		public AppointmentItem(AppointmentType type) {
			this.type = type;
			this.isReady = true;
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
