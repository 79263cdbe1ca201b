/*
 * The label fields that can be mapped, and the XML names for labels: an Items collection of
 * AppointmentLabel elements, whose field names are spelled like the members of
 * AppointmentLabelMappingType.
 */
#region Using Directives
#endregion

namespace DevExpress.PeldaTia.Native {
	public enum AppointmentLabelMappingType { Id, DisplayName, MenuCaption, Color }

	public static class LabelSR {
		public const string XmlCollectionName = "Items";
		public const string XmlElementName = "AppointmentLabel";
			public const string Id = "Id";
			public const string DisplayName = "DisplayName";
			public const string MenuCaption = "MenuCaption";
			public const string Color = "Color";
	}
}
