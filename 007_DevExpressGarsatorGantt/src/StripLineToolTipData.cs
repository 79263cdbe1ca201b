/*
 * Immutable tooltip data for a strip line. The tooltip and its template are read through from the
 * strip line on each access. Start, end and duration come from the range passed to the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI.Native;
using DevExpress.Utils;
using DevExpress.Garsator.Gantt.Native;
using System.ComponentModel;
using DevExpress.Garsator.Core;
namespace DevExpress.Garsator.Gantt {
	public sealed class StripLineToolTipData : ImmutableObject {
		public StripLineBase StripLine { get; }
		/// <summary>
		/// A null StripLine makes ToolTip and ToolTipTemplate throw, because the constructor does
		/// not check its arguments.
		/// </summary>
		public object ToolTip { get { return StripLine.ToolTip; } }
		public DataTemplate ToolTipTemplate { get { return StripLine.ToolTipTemplate; } }
		public DateTime Start { get { return StripLineRange.Start; } }
		public DateTime End { get { return StripLineRange.End; } }
		public TimeSpan Duration { get { return StripLineRange.Duration; } }
		internal DateTimeRange StripLineRange { get; }
		internal StripLineToolTipData(StripLineBase stripLine, DateTimeRange stripLineRange) {
			this.StripLine = stripLine;
			StripLineRange = stripLineRange;
		}
	}
}
