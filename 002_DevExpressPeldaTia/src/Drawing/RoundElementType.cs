/*
 * Flags for which elements are drawn rounded. All is 1 | 2 | 4 = 7. The attribute suppresses the
 * analyzer rule that flags enums should have plural names.
 */
namespace DevExpress.PeldaTia.Drawing {
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
	[System.Flags]
	public enum RoundElementType {
		None = 0,
		AppointmentVertical = 0b0000_0001,
		AppointmentHorizontal = 0b0000_0010,
		Dependency = 0b0000_0100,
		All = AppointmentVertical | AppointmentHorizontal | Dependency
	}
}
