/*
 * Typed accessors over the control's service lookup, plus pass-through wrappers for header
 * captions and header tooltips. SchedulerServices asks Control.GetService on every property read,
 * so each property returns whatever service is registered at that moment rather than a cached one.
 * Each wrapper holds an inner service that must not be null and forwards every call to it
 * unchanged. Because the forwarding methods are virtual, a subclass can override chosen captions
 * or tooltips and still reach the inner service through Service for the others.
 */
#region Using Directives
using System;
using DevExpress.Services;
using DevExpress.Services.Implementation;
using DevExpress.PeldaTia.Native;
using DevExpress.PeldaTia.Services.Implementation;
using DevExpress.PeldaTia.UI;
using DevExpress.PeldaTia.Localization;
using System.Windows.Forms;
using DevExpress.PeldaTia.Drawing;
using DevExpress.PeldaTia.Printing;
#endregion

namespace DevExpress.PeldaTia.Services {
	#region ISchedulerServices
	public class SchedulerServices : SchedulerServicesBase  {
		protected internal SchedulerServices(InnerSchedulerControl control)
			: base(control) {
		}

		/// <summary>
		/// The explicit cast turns a missing service (null) into null, but throws if the registered
		/// object does not implement the interface.
		/// </summary>
		public IMouseHandlerService MouseHandler { get { return (IMouseHandlerService)Control.GetService(typeof(IMouseHandlerService)); } }
		public IKeyboardHandlerService KeyboardHandler { get { return (IKeyboardHandlerService)Control.GetService(typeof(IKeyboardHandlerService)); } }
		public ISchedulerStateService SchedulerState { get { return (ISchedulerStateService)Control.GetService(typeof(ISchedulerStateService)); } }
		/// <summary>
		/// Uses the generic GetService overload, for the same lookup by interface type.
		/// </summary>
		public ISchedulerPrintService PrintService { get { return Control.GetService<ISchedulerPrintService>(); } }
	}
	#endregion

	#region HeaderCaptionServiceWrapper
	public class HeaderCaptionServiceWrapper : IHeaderCaptionService {
		IHeaderCaptionService service;

		/// <summary>
		/// A null service throws ArgumentNullException, so Service is never null afterwards.
		/// </summary>
		public HeaderCaptionServiceWrapper(IHeaderCaptionService service) {
			if (service == null) {
				throw new ArgumentNullException("service", "service");
			}
			this.service = service;
		}

		public IHeaderCaptionService Service { get { return service; } }

		/// <summary>
		/// Each caption method passes the header through and returns the inner service's string as
		/// is.
		/// </summary>
		public virtual string GetDayColumnHeaderCaption(DayHeader header) {
			return Service.GetDayColumnHeaderCaption(header);
		}
		public virtual string GetDayOfWeekHeaderCaption(DayOfWeekHeader header) {
			return Service.GetDayOfWeekHeaderCaption(header);
		}
		public virtual string GetDayOfWeekAbbreviatedHeaderCaption(DayOfWeekHeader header) {
			return Service.GetDayOfWeekAbbreviatedHeaderCaption(header);
		}
		public virtual string GetHorizontalWeekCellHeaderCaption(SchedulerHeader header) {
			return Service.GetHorizontalWeekCellHeaderCaption(header);
		}
		public virtual string GetHorizontalWeekCellAdditionalHeaderCaption(SchedulerHeader header) {
			return Service.GetHorizontalWeekCellAdditionalHeaderCaption(header);
		}
		public virtual string GetVerticalWeekCellHeaderCaption(SchedulerHeader header) {
			return Service.GetVerticalWeekCellHeaderCaption(header);
		}
		public virtual string GetTimeScaleHeaderCaption(TimeScaleHeader header) {
			return Service.GetTimeScaleHeaderCaption(header);
		}
		public virtual string GetMonthHeaderCaption(MonthHeader monthHeader) {
			return Service.GetMonthHeaderCaption(monthHeader);
		}
		public virtual string GetMonthAbbreviatedHeaderCaption(MonthHeader monthHeader) {
			return Service.GetMonthAbbreviatedHeaderCaption(monthHeader);
		}
	}
	#endregion

	#region HeaderToolTipServiceWrapper
	public class HeaderToolTipServiceWrapper : IHeaderToolTipService {
		IHeaderToolTipService service;

		/// <summary>
		/// The same null check as the caption wrapper, so every tooltip call has an inner service
		/// to forward to.
		/// </summary>
		public HeaderToolTipServiceWrapper(IHeaderToolTipService service) {
			if (service == null) {
				throw new ArgumentNullException("service", "service");
			}
			this.service = service;
		}

		public IHeaderToolTipService Service { get { return service; } }

		/// <summary>
		/// Each tooltip method forwards the header unchanged and returns the inner result.
		/// </summary>
		public virtual string GetDayColumnHeaderToolTip(DayHeader header) {
			return Service.GetDayColumnHeaderToolTip(header);
		}
		public virtual string GetDayOfWeekHeaderToolTip(DayOfWeekHeader header) {
			return Service.GetDayOfWeekHeaderToolTip(header);
		}
		public virtual string GetTimeScaleHeaderToolTip(TimeScaleHeader header) {
			return Service.GetTimeScaleHeaderToolTip(header);
		}
		public virtual string GetMonthHeaderToolTip(MonthHeader monthHeader) {
			return Service.GetMonthHeaderToolTip(monthHeader);
		}
	}
	#endregion
}
