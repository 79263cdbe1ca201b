/*
 * Base of every view layout calculator, holding the graphics cache, view info and painter it is
 * built with. All three must be non-null and stay fixed afterward. Subclasses implement
 * CalcLayout, and the two hooks do nothing unless overridden.
 */
#region Using Directives

using DevExpress.PeldaTia.Native;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.PeldaTia;

#endregion

namespace DevExpress.PeldaTia.Drawing {
	#region SchedulerViewLayoutCalculatorBase

	public abstract class SchedulerViewLayoutCalculatorBase  {
		readonly GraphicsCache cache;
		readonly SchedulerViewInfoBase viewInfo;
		readonly ViewPainterBase painter;

		protected SchedulerViewLayoutCalculatorBase(GraphicsCache cache, SchedulerViewInfoBase viewInfo, ViewPainterBase painter) {
			if (viewInfo == null)
				Exceptions.ThrowArgumentException("viewInfo", viewInfo);
			if (cache == null)
				Exceptions.ThrowArgumentException("cache", cache);
			if (painter == null)
				Exceptions.ThrowArgumentException("painter", painter);
			this.cache = cache;
			this.painter = painter;
			this.viewInfo = viewInfo;
		}

		protected internal SchedulerViewInfoBase ViewInfo { get { return viewInfo; } }
		protected internal SchedulerViewBase View { get { return ViewInfo.View; } }
		protected internal GraphicsCache Cache { get { return cache; } }
		protected internal ViewPainterBase Painter { get { return painter; } }

		protected bool IsRightToLeft { get { return painter.IsRightToLeft; } }
		protected SchedulerCoordConverter CoordConverter { get { return painter.CoordConverter; } }

		public abstract void CalcLayout(Rectangle bounds);

		protected internal virtual void CreateCellContextViewInfo() {
		}
		/// <summary>
		/// When resource categories are visible, the index is used as-is. Otherwise it is offset by
		/// the view's first visible resource, so a first visible index of 3 and a visible index of
		/// 2 give 5.
		/// </summary>
		protected internal virtual int CalculateResourceColorIndex(int visibleIndex) {
			if (ViewInfo.VisibleResourceCategories != null && ViewInfo.VisibleResourceCategories.Count > 0)
				return visibleIndex;
			else
				return View.ActualFirstVisibleResourceIndex + visibleIndex;
		}
		protected internal virtual void CalculatePreliminaryLayout() {
		}
	}
	#endregion
}
