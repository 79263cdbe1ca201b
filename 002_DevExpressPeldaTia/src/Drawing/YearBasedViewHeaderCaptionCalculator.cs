/*
 * Abstract base for year-view header caption calculators. It holds a caption format provider and a
 * tool tip service, both checked for null at construction, and declares the full, abbreviated and
 * tool tip steps that subclasses must fill in.
 */
using DevExpress.Utils;
using DevExpress.PeldaTia.Services;
namespace DevExpress.PeldaTia.Drawing {
	abstract class YearBasedViewHeaderCaptionCalculator {
		protected YearBasedViewHeaderCaptionCalculator(Services.Internal.HeaderCaptionFormatProviderBase captionProvider, IHeaderToolTipService toolTipService) {
			Guard.ArgumentNotNull(captionProvider, "captionProvider");
			Guard.ArgumentNotNull(toolTipService, "toolTipService");
			CaptionProvider = captionProvider;
			ToolTipProvider = toolTipService;
		}
		protected IHeaderToolTipService ToolTipProvider { get; private set; }
		protected PeldaTia.Services.Internal.HeaderCaptionFormatProviderBase CaptionProvider { get; private set; }
		public abstract void CalculateFullHeaderCaption(SchedulerNoWrappedHeader header);
		public abstract void CalculateAbbreviatedHeaderCaption(SchedulerNoWrappedHeader header);
		public abstract void CalculateHeaderToolTip(SchedulerNoWrappedHeader header);
		public virtual void CalculateShouldShowToolTip(SchedulerNoWrappedHeader header, System.Drawing.Graphics gr, System.Drawing.Size textSize) {
			// The caption must already be set before this call. The tool tip is shown only when
			// the caption, measured in its appearance font, is wider than the available text
			// width; a 90-pixel caption in an 80-pixel slot turns it on.
			header.ShouldShowToolTip = gr.MeasureString(header.Caption, header.CaptionAppearance.Font).Width > textSize.Width;
		}
	}
}
