// Stand-in for DevExpress.DalratraGrid (outside assembly): the grid's painters. The view painter draws
// each row (data rows cell by cell, group rows through the group row painter of the elements
// painter); an elements painter per look makes its group row painter; group rows are drawn with
// System.Drawing (a plain face, Office 2003 colours, or for skins the same plain face).
using System;
using System.Drawing;
using DevExpress.DalratraGrid.Drawing;
using DevExpress.DalratraGrid.Views.Base;
using DevExpress.DalratraGrid.Views.Grid;
using DevExpress.DalratraGrid.Views.Grid.ViewInfo;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.DalratraGrid.Views.Grid.Drawing {
	/// <summary>What a grid view is drawn with: the cache, the view's layout and the area to draw.</summary>
	public class GridViewDrawArgs : ViewDrawArgs {
		public GridViewDrawArgs(GraphicsCache cache, GridViewInfo viewInfo, Rectangle bounds) : base(cache, viewInfo, bounds) {
		}
		public new GridViewInfo ViewInfo { get { return (GridViewInfo)base.ViewInfo; } }
	}
	/// <summary>Draws a grid view row by row.</summary>
	public class GridPainter {
		GridElementsPainter elementsPainter;
		public GridPainter(GridView view) {
			View = view;
		}
		public GridView View { get; private set; }
		/// <summary>The painter of the rows' parts, made by the view's registrator for the look it is drawn in.</summary>
		public GridElementsPainter ElementsPainter {
			get {
				if (elementsPainter == null) {
					DevExpress.DalratraGrid.Registrator.BaseInfoRegistrator registrator = View.FindRegistrator();
					elementsPainter = registrator != null ? registrator.CreateElementsPainter(View) : new GridElementsPainter(View);
				}
				return elementsPainter;
			}
		}
		public virtual void Draw(ViewDrawArgs e) {
			GridViewDrawArgs args = (GridViewDrawArgs)e;
			foreach (GridRowInfo row in args.ViewInfo.RowsInfo)
				DrawRow(args, row);
		}
		/// <summary>A group row through the group row painter; a data row as its focus mark and its cells.</summary>
		protected virtual void DrawRow(GridViewDrawArgs e, GridRowInfo ri) {
			if (ri is GridGroupRowInfo) {
				ObjectPainter.DrawObject(e.Cache, ElementsPainter.GroupRow, ri);
				return;
			}
			if (ri.RowHandle == View.FocusedRowHandle)
				e.Cache.FillRectangle(SystemColors.Highlight, ri.TotalBounds);
			GridDataRowInfo dataRow = ri as GridDataRowInfo;
			if (dataRow == null)
				return;
			foreach (GridCellInfo cell in dataRow.Cells) {
				AppearanceObject appearance = View.GetCellAppearance(ri.RowHandle, cell.Column);
				RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(e.Cache, cell.CellValueRect, appearance, ri.RowHandle, cell.Column, View.GetRowCellDisplayText(ri.RowHandle, cell.Column));
				View.RaiseCustomDrawCell(args);
				if (!args.Handled)
					appearance.DrawString(e.Cache, args.DisplayText, cell.CellValueRect);
			}
		}
	}
}

namespace DevExpress.DalratraGrid.Drawing {
	public class GridRowPreviewPainter {
		public int GetPreviewTextHorizontalPadding(GridViewInfo viewInfo) {
			return viewInfo.CellPadding.Horizontal;
		}
	}
	/// <summary>The painters of a row's parts in one look; the look's group row painter is made once.</summary>
	public class GridElementsPainter {
		GridGroupRowPainter groupRow;
		public GridElementsPainter(BaseView view) {
			View = view;
		}
		public BaseView View { get; private set; }
		public GridRowPreviewPainter RowPreview { get; } = new GridRowPreviewPainter();
		public GridGroupRowPainter GroupRow {
			get {
				if (groupRow == null)
					groupRow = CreateGroupRowPainter();
				return groupRow;
			}
		}
		protected virtual GridGroupRowPainter CreateGroupRowPainter() {
			return new GridGroupRowPainter(this);
		}
	}
	public class GridWindowsXPElementsPainter : GridElementsPainter {
		public GridWindowsXPElementsPainter(BaseView view) : base(view) {
		}
	}
	public class GridStyle3DElementsPainter : GridElementsPainter {
		public GridStyle3DElementsPainter(BaseView view) : base(view) {
		}
	}
	public class GridUltraFlatElementsPainter : GridElementsPainter {
		public GridUltraFlatElementsPainter(BaseView view) : base(view) {
		}
	}
	public class GridMixedXPElementsPainter : GridElementsPainter {
		public GridMixedXPElementsPainter(BaseView view) : base(view) {
		}
	}
	public class GridWebElementsPainter : GridElementsPainter {
		public GridWebElementsPainter(BaseView view) : base(view) {
		}
	}
	public class GridOffice2003ElementsPainter : GridElementsPainter {
		public GridOffice2003ElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new DevExpress.DalratraGrid.Utils.Office2003GridGroupRowPainter(this);
		}
	}
	/// <summary>Draws a group row: its background, then its value (a date in long form) in the group row appearance.</summary>
	public class GridGroupRowPainter : ObjectPainter {
		public GridGroupRowPainter(GridElementsPainter elementsPainter) {
			ElementsPainter = elementsPainter;
		}
		public GridElementsPainter ElementsPainter { get; private set; }
		public override void DrawObject(ObjectInfoArgs e) {
			DrawGroupRowBackground(e);
			GridGroupRowInfo info = e as GridGroupRowInfo;
			if (info == null)
				return;
			object value = info.EditValue;
			string text = value is DateTime ? ((DateTime)value).ToString("D") : Convert.ToString(value);
			info.Appearance.DrawString(e.Cache, text, Rectangle.Inflate(info.TotalBounds, -info.ViewInfo.CellPadding.Left, 0));
		}
		public virtual void DrawGroupRowBackground(ObjectInfoArgs e) {
			e.Cache.FillRectangle(SystemColors.Control, e.Bounds);
		}
		/// <summary>A line of the group row font with a margin.</summary>
		public virtual Rectangle CalcObjectDefaultBounds(ObjectInfoArgs e) {
			GridView view = ElementsPainter.View as GridView;
			Font font = view != null ? view.Appearance.GroupRow.GetFont() : AppearanceObject.DefaultFont;
			return new Rectangle(0, 0, 0, font.Height + 8);
		}
	}
}

namespace DevExpress.DalratraGrid.Utils {
	using DevExpress.DalratraGrid.Drawing;
	/// <summary>Group rows on the Office 2003 header colour.</summary>
	public class Office2003GridGroupRowPainter : GridGroupRowPainter {
		public Office2003GridGroupRowPainter(GridElementsPainter elementsPainter) : base(elementsPainter) {
		}
		public override void DrawGroupRowBackground(ObjectInfoArgs e) {
			e.Cache.FillRectangle(Office2003Colors.Default[Office2003Color.Header], e.Bounds);
		}
	}
	/// <summary>Group rows of a skin (no skins ship: drawn like the plain ones).</summary>
	public class SkinGridGroupRowPainter : GridGroupRowPainter {
		public SkinGridGroupRowPainter(ISkinProvider provider, DevExpress.DalratraGrid.Skins.GridSkinElementsPainter painter) : base(painter) {
			Provider = provider;
		}
		public ISkinProvider Provider { get; private set; }
	}
}

namespace DevExpress.DalratraGrid.Skins {
	using DevExpress.DalratraGrid.Drawing;
	/// <summary>The elements painter of skinned looks.</summary>
	public class GridSkinElementsPainter : GridElementsPainter {
		public GridSkinElementsPainter(BaseView view) : base(view) {
		}
		protected override GridGroupRowPainter CreateGroupRowPainter() {
			return new DevExpress.DalratraGrid.Utils.SkinGridGroupRowPainter(View, this);
		}
	}
}
