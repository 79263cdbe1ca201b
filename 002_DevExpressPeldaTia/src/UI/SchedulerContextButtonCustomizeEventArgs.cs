/*
 * Event data carrying a context button item together with the ObjectInfoArgs of the element it
 * belongs to, both fixed at construction.
 */
using System;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.UI {
	public class SchedulerContextButtonCustomizeEventArgs : EventArgs {
		public SchedulerContextButtonCustomizeEventArgs(ContextItem item, ObjectInfoArgs objectInfo) {
			Item = item;
			ObjectInfo = objectInfo;
		}
		public ContextItem Item { get; private set; }
		public ObjectInfoArgs ObjectInfo { get; private set; }
	}
}
