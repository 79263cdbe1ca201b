/*
 * Holds string constants for the XML names of an appointment status collection, its element and
 * its fields, and a set of bit flags for week-day check editor actions.
 */
using System;
namespace DevExpress.PeldaTia.Native {
	public static class StatusSR {
		public const string XmlCollectionName = "Items";
		public const string XmlElementName = "AppointmentStatus";
		public const string Id = "Id";
		public const string DisplayName = "DisplayName";
		public const string MenuCaption = "MenuCaption";
		public const string Brush = "Brush";
	}
	[Flags]
	public enum WeekDaysCheckEditActions {
		None = 0,
		ClearCheckControls = 1,
		CreateCheckControls = 2,
		UpdateCheckControls = 4,
		UpdateCheckControlsState = 8,
		RecalcLayout = 16,
		RaiseWeekDaysChanged = 32,
		UpdateCheckWeekDays = 64,
	}
}
