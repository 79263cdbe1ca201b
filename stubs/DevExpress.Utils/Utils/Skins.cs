// Stand-in for the skin names of DevExpress.Utils (outside assembly): the element names part 002 asks skins for.
namespace DevExpress.Skins {
	public static class SchedulerSkins {
		public const string NoneLabelColor = "NoneLabelColor";
		public const string ImportantLabelColor = "ImportantLabelColor";
		public const string BusinessLabelColor = "BusinessLabelColor";
		public const string PersonalLabelColor = "PersonalLabelColor";
		public const string VacationLabelColor = "VacationLabelColor";
		public const string MustAttendLabelColor = "MustAttendLabelColor";
		public const string TravelRequiredLabelColor = "TravelRequiredLabelColor";
		public const string NeedsPreparationLabelColor = "NeedsPreparationLabelColor";
		public const string BirthdayLabelColor = "BirthdayLabelColor";
		public const string AnniversaryLabelColor = "AnniversaryLabelColor";
		public const string PhoneCallLabelColor = "PhoneCallLabelColor";
	}
}
