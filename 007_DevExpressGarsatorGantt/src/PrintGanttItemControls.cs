/*
 * Defines a control base plus row, header and page controls. Once its template is applied, the
 * base marks its first visual child with the row data's view as the active view. The row control
 * can take a style through UserStyle, which replaces or clears its Style. It also reports the
 * bounds of its geometry presenter part. The header and page controls add no members of their own.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm.UI;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Garsator.Gantt.Native;
using DevExpress.Garsator.Grid;
namespace DevExpress.Garsator.Gantt {
	public abstract class PrintGanttItemControlBase<TControl> : Control<TControl> where TControl : Control<TControl> {
		public override void OnApplyTemplate() {
			base.OnApplyTemplate();
			var rowData = DataContext as RowDataBase;
			// Skipped when the DataContext is not row data or the template produced no visual
			// child.
			if(rowData != null && VisualChildrenCount > 0)
				DataControlBase.SetActiveView(GetVisualChild(0), rowData.View);
		}
	}
	[TemplatePart(Name = "PART_GeometryPresenter", Type = typeof(FrameworkElement))]
	public class PrintGanttRowControl : PrintGanttItemControlBase<PrintGanttRowControl> {
		[DPAccessModifier(MemberVisibility.Public, MemberVisibility.Public, false, NonBrowsable = true)]
		public static readonly DependencyProperty UserStyleProperty;
		static PrintGanttRowControl() {
			DependencyPropertyRegistrator<PrintGanttRowControl>.New()
				.Register(x => x.UserStyle, out UserStyleProperty, null, x => x.UpdateStyle());
		}
		const string PARTGeometryPresenter = "PART_GeometryPresenter";
		void UpdateStyle() {
			// ClearValue removes the local Style rather than setting it to null.
			if(UserStyle == null)
				ClearValue(StyleProperty);
			else
				Style = UserStyle;
		}
		/// <summary>
		/// GetTemplateChild yields null before a template containing the part is applied. The as
		/// cast yields null when the part is not a FrameworkElement.
		/// </summary>
		internal Rect GetTaskElementBounds() {
			return GanttConnectorExtensions.FindChildAttachmentTargetBounds(this, GetTemplateChild(PARTGeometryPresenter) as FrameworkElement);
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public Style UserStyle {
			get {
				return (Style)GetValue(UserStyleProperty);
			}
			set {
				SetValue(UserStyleProperty, value);
			}
		}
	}
	public class PrintGanttHeaderControl : PrintGanttItemControlBase<PrintGanttHeaderControl> {
	}
	public class PrintGanttPageControl : Control<PrintGanttPageControl> {
	}
}
