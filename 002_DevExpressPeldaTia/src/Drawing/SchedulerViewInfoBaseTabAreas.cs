using DevExpress.Utils;
namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewInfoBase
	/// <summary>What the headers calculators of resource tabs and categories read of a view info and give it.</summary>
	public abstract partial class SchedulerViewInfoBase {
		readonly SchedulerHeaderCollection groupSeparators = new SchedulerHeaderCollection();
		readonly SchedulerHeaderCollection groupHeaderAreaSeparators = new SchedulerHeaderCollection();
		/// <summary>The separators laid out between groups of cells.</summary>
		public SchedulerHeaderCollection GroupSeparators { get { return groupSeparators; } }
		/// <summary>The separators laid out between the tab areas of resource categories, in the headers' row.</summary>
		public SchedulerHeaderCollection GroupHeaderAreaSeparators { get { return groupHeaderAreaSeparators; } }
		/// <summary>The appearance of the tab areas: the view's TabArea appearance as their caption's, what it leaves unset taken from the header caption's.</summary>
		protected internal virtual BaseHeaderAppearance GetHeaderTabAreaAppearance() {
			return CreateHeaderAppearance(PaintAppearance.TabArea);
		}
		/// <summary>The appearance of the resource tabs: the view's TabHeader appearance as their caption's.</summary>
		protected internal virtual BaseHeaderAppearance GetHeaderTabAppearance() {
			return CreateHeaderAppearance(PaintAppearance.TabHeader);
		}
		/// <summary>The appearance of the buttons of the tab areas and of the tabs.</summary>
		protected internal AppearanceObject HeaderTabAreaButtonAppearance { get { return PaintAppearance.TabAreaButton; } }
		protected internal AppearanceObject HeaderTabButtonAppearance { get { return PaintAppearance.TabHeaderButton; } }
		/// <summary>Whether headers drawn in their resource's colour take a fore colour that reads on it.</summary>
		protected internal virtual bool ShouldAdjustForeColor { get { return true; } }
		BaseHeaderAppearance CreateHeaderAppearance(AppearanceObject caption) {
			BaseHeaderAppearance appearance = new BaseHeaderAppearance();
			appearance.HeaderCaption.Assign(caption);
			appearance.HeaderCaption.ParentAppearance = PaintAppearance.HeaderCaption;
			appearance.HeaderCaptionLine.Assign(PaintAppearance.HeaderCaptionLine);
			appearance.AlternateHeaderCaption.Assign(caption);
			appearance.AlternateHeaderCaption.ParentAppearance = PaintAppearance.AlternateHeaderCaption;
			appearance.AlternateHeaderCaptionLine.Assign(PaintAppearance.AlternateHeaderCaptionLine);
			appearance.Selection.Assign(PaintAppearance.Selection);
			return appearance;
		}
	}
	#endregion
}
namespace DevExpress.PeldaTia {
	#region SchedulerControl
	public partial class SchedulerControl {
		readonly DevExpress.PeldaTia.Native.DateTimeScrollBar dateTimeScrollBar = new DevExpress.PeldaTia.Native.DateTimeScrollBar();
		/// <summary>The scroll bar that moves the visible dates, beside the view (the corner over it closes the row of tab areas).</summary>
		public DevExpress.PeldaTia.Native.DateTimeScrollBar DateTimeScrollBar { get { return dateTimeScrollBar; } }
	}
	#endregion
}
