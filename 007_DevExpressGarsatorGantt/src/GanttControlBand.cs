/*
 * Supplies Gantt-specific bands and the band layout for the grid. A band exposes typed child band
 * and column collections and creates Gantt bands and columns through factory overrides. The layout
 * sends print widths to the grid printing helper and prepares cloned layouts for printing.
 */
using System.Windows.Markup;
using System.ComponentModel;
using DevExpress.Garsator.Core;
using DevExpress.Garsator.Grid;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Utils.Serializing;
using DevExpress.Garsator.Grid.Native;

namespace DevExpress.Garsator.Gantt {
	[ContentProperty("Columns")]
	public class GanttControlBand : BandBase {
		[Description("Provides access to the band’s child band collection."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Category("Data"),
		DalratraSerializableProperty(true, true, true),
		GridStoreAlwaysPropertyAttribute]
		public ObservableCollectionCore<GanttControlBand> Bands { get { return (ObservableCollectionCore<GanttControlBand>)BandsCore; } }
		/// <summary>
		/// Creates the child band collection typed to GanttControlBand, matching the type the Bands
		/// property casts to.
		/// </summary>
		internal override IBandsCollection CreateBands() {
			return new BandCollection<GanttControlBand>(this);
		}
		[Description("Provides access to the band’s child column collection."),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Category("Data"),
		DalratraSerializableProperty(true, true, true),
		GridStoreAlwaysPropertyAttribute]
		public ObservableCollectionCore<GanttColumn> Columns { get { return (ObservableCollectionCore<GanttColumn>)ColumnsCore; } }
		internal override IBandColumnsCollection CreateColumns() {
			return new BandColumnCollection<GanttColumn>(this);
		}
		/// <summary>
		/// Columns that the base class creates become GanttColumn, so they can use BindTo.
		/// </summary>
		protected override ColumnBase CreateColumn() {
			return new GanttColumn();
		}
		protected override BandBase CreateBand() {
			return new GanttControlBand();
		}
	}
	public class GanttControlBandsLayout : BandsLayoutBase {
		public ObservableCollectionCore<GanttControlBand> Bands { get { return (ObservableCollectionCore<GanttControlBand>)BandsCore; } }
		protected override void SetPrintWidth(BaseColumn column, double width) {
			GridPrintingHelper.SetPrintColumnWidth(column, width);
		}
		/// <summary>
		/// After the base clone fills empty bands, a single PrintLayoutAssigner first updates fixed
		/// bands and then band positions on the returned clone.
		/// </summary>
		internal override BandsLayoutBase CloneAndFillEmptyBands() {
			var layout = base.CloneAndFillEmptyBands();
			var assigner = new PrintLayoutAssigner();
			layout.UpdateFixedBands(assigner);
			layout.UpdateBandsPositions(assigner);
			return layout;
		}
	}
}
