/*
 * Narrows a context item collection so that items go in only through the SchedulerContextButton
 * and SchedulerCheckContextButton overloads, which forward to the base Add via AddItem. The hidden
 * Add(ContextItem) replaces the base overload, stores nothing and returns 0.
 */
using System.Windows.Forms;
using DevExpress.PeldaTia.Native;
using System.ComponentModel;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
namespace DevExpress.PeldaTia.UI {
	#region SchedulerContextItemCollection
	public class SchedulerContextItemCollection : Utils.ContextItemCollection {
		public SchedulerContextItemCollection() : this(null) { }
		public SchedulerContextItemCollection(IContextItemCollectionOwner owner) : base(owner) { }
		#region Add
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new int Add(ContextItem item) {
			return 0;
		}
		int AddItem(ContextItem item) {
			return base.Add(item);
		}
		public int Add(SchedulerContextButton item) {
			return AddItem(item);
		}
		public int Add(SchedulerCheckContextButton item) {
			return AddItem(item);
		}
		#endregion
	}
	#endregion
}
