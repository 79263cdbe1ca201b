/*
 * Defines the button set of the resource navigator and the view info that lays those buttons out.
 * The collection's CreateButtons override supplies six navigation buttons. The view info passes
 * the same SchedulerResourceNavigatorButtons owner to its base.
 */
using DevExpress.DalratraEditors;
using DevExpress.DalratraEditors.ViewInfo;

namespace DevExpress.PeldaTia {
	#region SchedulerResourceNavigatorButtonCollection
	/// <summary>The resource navigator's buttons: they move through the resources (no edit buttons).</summary>
	public class SchedulerResourceNavigatorButtonCollection : NavigatorButtonCollectionBase {
		public SchedulerResourceNavigatorButtonCollection(SchedulerResourceNavigatorButtons buttons) : base(buttons) {
		}
		/// <summary>
		/// The back buttons (first, previous page, previous) come before their forward mirrors; the
		/// order of these Add calls is the collection's order.
		/// </summary>
		protected override void CreateButtons() {
			Add(new NavigatorButton(NavigatorButtonType.First));
			Add(new NavigatorButton(NavigatorButtonType.PrevPage));
			Add(new NavigatorButton(NavigatorButtonType.Prev));
			Add(new NavigatorButton(NavigatorButtonType.Next));
			Add(new NavigatorButton(NavigatorButtonType.NextPage));
			Add(new NavigatorButton(NavigatorButtonType.Last));
		}
	}
	#endregion
	#region SchedulerResourceNavigatorButtonsViewInfo
	/// <summary>
	/// Adds no members of its own; it only hands the resource navigator's buttons to the base view
	/// info.
	/// </summary>
	public class SchedulerResourceNavigatorButtonsViewInfo : NavigatorButtonsViewInfo {
		public SchedulerResourceNavigatorButtonsViewInfo(SchedulerResourceNavigatorButtons buttons) : base(buttons) {
		}
	}
	#endregion
}
