/*
 * Builds the agenda view's appointment entries. Each visible appointment is converted to client
 * time. If its start and end fall on the same calendar date it becomes one entry; otherwise it
 * becomes one entry per whole day, clipped to the visible interval. CalculateAppointmentViewInfos
 * takes a custom path when the control requests custom grouping or sorting, and a plain path
 * otherwise. Either way it appends the entries to the preliminary result and to its first cell
 * container. The custom path builds layout infos, groups them by the event's integer key, orders
 * the groups by key, sorts within each group, then converts them to entries. Only the plain path
 * attaches HTML template elements.
 */
using DevExpress.Utils;
using DevExpress.Utils.Html;
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.PeldaTia.Internal;
using DevExpress.PeldaTia.Native;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.PeldaTia.Drawing.Internal {
    public class AgendaViewAppointmentsCalculator {
        /// <summary>
        /// Needs preliminaryResult.CellContainers to hold at least one container, because index 0
        /// is used. AgendaViewCellsLayoutCalculator.CalculatePreliminaryLayout creates exactly one.
        /// </summary>
        public void CalculateAppointmentViewInfos(AppointmentBaseCollection visibleAppointments, TimeInterval visibleInterval, TimeZoneHelper timeZoneHelper,
            AgendaViewInfo viewInfo, AgendaViewPreliminaryLayoutResult preliminaryResult) {
            ISupportCustomAppointmentLayout supportCustomAppointmentLayout = viewInfo.View.Control;
            List<AgendaAppointmentViewInfo> appointmentViewInfos;
            // A null control, or one that requests neither event, falls through to the plain path.
            if (supportCustomAppointmentLayout != null &&
                (supportCustomAppointmentLayout.ShouldRaiseCustomAppointmentGroup() ||
                supportCustomAppointmentLayout.ShouldRaiseCustomAppointmentSort()))
                appointmentViewInfos = CreateCustomAppointmentViewInfos(visibleAppointments, visibleInterval, timeZoneHelper, viewInfo);
            else
                appointmentViewInfos = CreateAppointmentViewInfos(visibleAppointments, visibleInterval, timeZoneHelper, viewInfo);
            preliminaryResult.AgendaAppointmentViewInfos.AddRange(appointmentViewInfos);
            // The whole AgendaAppointmentViewInfos list is copied into the container, so entries
            // that were already in that list before this call are added as well.
            preliminaryResult.CellContainers[0].AppointmentViewInfos.AddRange(preliminaryResult.AgendaAppointmentViewInfos);
        }        
        List<AgendaAppointmentViewInfo> CreateCustomAppointmentViewInfos(AppointmentBaseCollection visibleAppointments, TimeInterval visibleInterval, TimeZoneHelper timeZoneHelper, AgendaViewInfo viewInfo) {
            // Every layout info is bound to the first cell container's resource, taken from
            // viewInfo.PreliminaryLayoutResult.
            Resource resource = viewInfo.PreliminaryLayoutResult.CellContainers[0].Resource;
            ISupportCustomAppointmentLayout layout = viewInfo.View.Control;
            IDictionary<object, AppointmentLayoutInfoCollection> layoutInfoCollectionsDictionary = new Dictionary<object, AppointmentLayoutInfoCollection>();
            // One args object serves every appointment. SetValues refreshes it before each raise,
            // so the GroupKey read afterwards belongs to the current info.
            CustomAppointmentGroupEventArgs ee = new CustomAppointmentGroupEventArgs(null);
            IList<AppointmentLayoutInfoCollection> appointmentLayoutInfoCollections = new List<AppointmentLayoutInfoCollection>();
            AppointmentLayoutInfoCollection infoCollection = CreateAppointmentLayoutInfoCollection(visibleAppointments, visibleInterval, timeZoneHelper, resource);
            if (layout.ShouldRaiseCustomAppointmentGroup()) {
                foreach (IAppointmentLayoutInfo info in infoCollection) {
                    ee.SetValues(info);
                    layout.RaiseCustomAppointmentGroup(ee);
                    // Infos with equal keys share one collection and keep the order they had in
                    // infoCollection.
                    int key = ee.GroupKey;
                    if (!layoutInfoCollectionsDictionary.ContainsKey(key))
                        layoutInfoCollectionsDictionary.Add(key, new AppointmentLayoutInfoCollection());
                    layoutInfoCollectionsDictionary[key].Add(info);
                }
                // Groups are emitted in ascending key order regardless of the order keys first
                // appeared. For example, keys 3, -1, 3 produce the group -1 and then the group 3
                // holding two infos.
                layoutInfoCollectionsDictionary.OrderBy(x => x.Key)
                    .ToList()
                    .ForEach(x => appointmentLayoutInfoCollections.Add(x.Value));
            } else {
                appointmentLayoutInfoCollections.Add(infoCollection);
            }
            // Sorting happens inside each group only, so the group order always wins over the
            // comparer and no info moves between groups.
            if (layout.ShouldRaiseCustomAppointmentSort()) {
                CustomAppointmentComparer comparer = new CustomAppointmentComparer(layout);
                foreach (AppointmentLayoutInfoCollection collection in appointmentLayoutInfoCollections) {
                    collection.Sort(comparer);
                }
            }
            List<AgendaAppointmentViewInfo> result = new List<AgendaAppointmentViewInfo>();
            foreach (AppointmentLayoutInfoCollection collection in appointmentLayoutInfoCollections) {
                foreach (AppointmentLayoutInfo layoutInfo in collection) {
                    AgendaAppointmentViewInfo vi = new AgendaAppointmentViewInfo(layoutInfo.Appointment, timeZoneHelper);
                    // Both ends are reduced to dates. A 09:00–10:00 same-day info yields a
                    // zero-length interval at midnight, and a midnight-to-midnight day slice keeps
                    // its full day.
                    vi.Date = layoutInfo.Start.Date;
                    vi.Interval = new TimeInterval(layoutInfo.Start.Date, layoutInfo.End.Date);
                    result.Add(vi);
                }
            }
            return result;
        }        
        /// <summary>
        /// Splits appointments into layout infos using the same day rules as
        /// CreateAppointmentViewInfos, but without creating view infos or HTML elements.
        /// </summary>
        AppointmentLayoutInfoCollection CreateAppointmentLayoutInfoCollection(AppointmentBaseCollection appointments, TimeInterval visibleInterval, TimeZoneHelper timeZoneHelper, Resource resource) {
            AppointmentLayoutInfoCollection infoCollection = new AppointmentLayoutInfoCollection();
            foreach (Appointment apt in appointments) {
                TimeInterval interval = timeZoneHelper.ToClientTime(((IInternalAppointment)apt).CreateInterval(), true);
                // A same-date appointment keeps its exact times and is not clipped to the visible
                // interval.
                if (interval.Start.Date == interval.End.Date) {
                    AppointmentLayoutInfo layoutInfo = new AppointmentLayoutInfo(apt, resource);
                    layoutInfo.Start = interval.Start;
                    layoutInfo.End = interval.End;
                    infoCollection.Add(layoutInfo);
                } else {
                    DateTime minDate = visibleInterval.Start.Date;
                    // Slicing starts at midnight of the later of the visible start date and the
                    // appointment's start date. Take a visible range of the 10th 00:00 to the 13th
                    // 00:00 and an appointment from the 9th 15:00 to the 11th 09:00. The slices
                    // are 10th–11th and 11th–12th, and the loop stops at the 12th because 12th
                    // 00:00 is not before 11th 09:00.
                    DateTime start = minDate > interval.Start.Date ? minDate : interval.Start.Date;
                    // The end is compared exactly, not by date. An appointment ending exactly at
                    // midnight therefore gets no slice for its end day.
                    DateTime maxDate = visibleInterval.End;
                    while (start < interval.End && start < maxDate) {
                        AppointmentLayoutInfo layoutInfo = new AppointmentLayoutInfo(apt, resource);
                        layoutInfo.Start = start;
                        layoutInfo.End = start.AddDays(1);
                        start = start.AddDays(1);
                        infoCollection.Add(layoutInfo);
                    }
                }
            }
            return infoCollection;
        }        
        /// <summary>
        /// Produces entries directly from appointments using the same day rules as
        /// CreateAppointmentLayoutInfoCollection, and tries to attach an HTML element to each
        /// entry.
        /// </summary>
        List<AgendaAppointmentViewInfo> CreateAppointmentViewInfos(AppointmentBaseCollection visibleAppointments, TimeInterval visibleInterval, TimeZoneHelper timeZoneHelper, AgendaViewInfo viewInfo) {
            List<AgendaAppointmentViewInfo> result = new List<AgendaAppointmentViewInfo>();
            AppointmentBaseCollection collection = visibleAppointments;
            foreach (Appointment apt in collection) {
                TimeInterval interval = timeZoneHelper.ToClientTime(((IInternalAppointment)apt).CreateInterval(), true);
                if (interval.Start.Date == interval.End.Date) {
                    AgendaAppointmentViewInfo vi = new AgendaAppointmentViewInfo(apt, timeZoneHelper);
                    vi.Date = interval.Start.Date;
                    vi.Interval = new TimeInterval(interval.Start.Date, interval.End.Date);
                    result.Add(vi);
                    InitHtmlElementInfo(vi, apt, viewInfo);
                } else {
                    DateTime minDate = visibleInterval.Start.Date;
                    DateTime start = minDate > interval.Start.Date ? minDate : interval.Start.Date;
                    DateTime maxDate = visibleInterval.End;
                    // Each slice has its Date set to its midnight and its Interval set to exactly
                    // that one day.
                    while (start < interval.End && start < maxDate) {
                        AgendaAppointmentViewInfo vi = new AgendaAppointmentViewInfo(apt, timeZoneHelper);
                        vi.Date = start;
                        result.Add(vi);
                        vi.Interval = new TimeInterval(start, start.AddDays(1));
                        InitHtmlElementInfo(vi, apt, viewInfo);
                        start = start.AddDays(1);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// When the view info has no horizontal HTML element for the appointment, the entry keeps
        /// no HtmlElement. Otherwise the element's Client is given a new template binding that
        /// links this entry and the view info.
        /// </summary>
        void InitHtmlElementInfo(AgendaAppointmentViewInfo agendaAppointmentViewInfo, Appointment appointment, AgendaViewInfo viewInfo) {
            DxHtmlRootElement element = viewInfo.GetHorizontalAppointmentHtmlElement(appointment);
            if (element == null) return;
            agendaAppointmentViewInfo.HtmlElement = element;
            agendaAppointmentViewInfo.HtmlElement.Client = new SupportHtmlTemplateImplementation(agendaAppointmentViewInfo, viewInfo);
        }
    }
}
