/*
 * Context item options that add a KeepInView flag, true by default, to the base options. Its
 * setter does nothing when the value is unchanged and otherwise reports the old and new values
 * through OnOptionsChanged. Assign copies the flag from another scheduler options object without
 * raising that notification, and CreateOptions makes copies of this subclass.
 */
#region Using System
using System.ComponentModel;
using System.Security.Permissions;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
#endregion
namespace DevExpress.PeldaTia.UI {
	#region SchedulerContextItemCollectionOptions
	public class SchedulerContextItemCollectionOptions : DevExpress.Utils.ContextItemCollectionOptions {
		bool keepInView = true;
		public SchedulerContextItemCollectionOptions(DevExpress.Utils.IContextItemCollectionOptionsOwner owner) : base(owner) { }
		public SchedulerContextItemCollectionOptions() { }
		[DefaultValue(true)]
		public bool KeepInView { 
			get { return keepInView; }
			set {
				if(KeepInView == value)
					return;
				bool oldKeepInView = KeepInView;
				keepInView = value;
				OnOptionsChanged("KeepInView", oldKeepInView, KeepInView);
			}
		}
		protected override ContextItemCollectionOptions CreateOptions() {
			return new SchedulerContextItemCollectionOptions();
		}		
		public override void Assign(ContextItemCollectionOptions options) {
			base.Assign(options);
			SchedulerContextItemCollectionOptions opt = options as SchedulerContextItemCollectionOptions;
			if(opt != null) {
				this.keepInView = opt.KeepInView;
			}
		}		
	}
	#endregion
}
