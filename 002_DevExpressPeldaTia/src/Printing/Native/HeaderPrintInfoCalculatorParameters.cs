/*
 * A mutable set of inputs for calculating a printed page header: the control, page bounds, view
 * part, two lines of text, time interval, layout, a size multiplier for the second line and a flag
 * for auto-scaling heading fonts. Each property only reads or writes its backing field, with no
 * validation or defaults beyond the type defaults, so a caller must set every value it relies on.
 */
using System.Drawing;

namespace DevExpress.PeldaTia.Printing.Native {
	public class HeaderPrintInfoCalculatorParameters {
		SchedulerControl control;
		Rectangle pageBounds;
		ViewPart viewPart;
		string firstLineText;
		string secondLineText;
		TimeInterval interval;
		PageLayout layout;
		float secondLineTextSizeMultiplier;
		bool autoScaleHeadingsFont;
		#region Properties
		public SchedulerControl Control { get { return control; } set { control = value; } }
		public Rectangle PageBounds { get { return pageBounds; } set { pageBounds = value; } }
		public ViewPart ViewPart { get { return viewPart; } set { viewPart = value; } }
		public string FirstLineText { get { return firstLineText; } set { firstLineText = value; } }
		public string SecondLineText { get { return secondLineText; } set { secondLineText = value; } }
		public TimeInterval Interval { get { return interval; } set { interval = value; } }
		public PageLayout Layout { get { return layout; } set { layout = value; } }
		/// <summary>
		/// Left at 0 unless set, since no default is assigned here.
		/// </summary>
		public float SecondLineTextSizeMultiplier { get { return secondLineTextSizeMultiplier; } set { secondLineTextSizeMultiplier = value; } }
		public bool AutoScaleHeadingsFont { get { return autoScaleHeadingsFont; } set { autoScaleHeadingsFont = value; } }
		#endregion
	}
}
