/*
 * Maps appointment status types to GDI+ brushes and colors for appointment bodies, cells and
 * timeline cells, and reads a color back from a brush. Tentative and WorkingElsewhere get hatched
 * patterns, other statuses get solid brushes. For cells and timelines the hatch is first painted
 * into a small bitmap and returned as a TextureBrush. Every returned brush is newly created, so
 * the caller owns it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.PeldaTia;

namespace DevExpress.PeldaTia.Internal {
	#region #SchedulerBrushHelper
	public static class SchedulerBrushHelper {
		static readonly Color TimelineOutOfOfficeColor = Color.FromArgb(0x99, 0x0, 0x99);
		static readonly Color TimelineBusyColor = Color.FromArgb(0x42, 0x42, 0xEA);

		static readonly Color TimelineTentativeColor1 = Color.FromArgb(0x6A, 0x6A, 0xC6);
		static readonly Color TimelineTentativeColor2 = Color.FromArgb(0xE9, 0xEC, 0xFC);

		static readonly Color TimelineWorkingElsewhereColor1 = Color.FromArgb(0x44, 0x44, 0x44);
		static readonly Color TimelineWorkingElsewhereColor2 = Color.FromArgb(0xF0, 0xF0, 0xF0);



		static readonly Color TimelineOutOfOfficeBorderColor = Color.FromArgb(0x7A, 0x0, 0x7A);
		static readonly Color TimelineBusyBorderColor = Color.FromArgb(0x35, 0x35, 0xDB);

		static readonly Color TimelineTentativeBorderColor = Color.FromArgb(0xA4, 0xA5, 0xDE);
		static readonly Color TimelineWorkingElsewhereBorderColor = Color.FromArgb(0xAA, 0xAA, 0xAA);

		/// <summary>
		/// Size of the bitmap tile a hatch is painted into; the TextureBrush repeats this tile
		/// across the filled area.
		/// </summary>
		static readonly Size TextureSize = new Size(8, 8);
		public static Brush GetBrushFromAppointmentStatusType(AppointmentStatusType type, Color color) {
			switch (type) {
				case AppointmentStatusType.Tentative:
					// Tentative draws diagonal stripes in the status color on white.
					// WorkingElsewhere swaps the roles, so the status color is the hatch
					// background.
					return new HatchBrush(HatchStyle.WideUpwardDiagonal, color, Color.White);
				case AppointmentStatusType.WorkingElsewhere:
					return new HatchBrush(HatchStyle.Percent75, Color.White, color);
				default:
					return new SolidBrush(color);
			}
		}
		public static Brush GetCellBrushByStatusType(AppointmentStatusType type, Color color) {
			switch (type) {
				case AppointmentStatusType.Tentative:
					// Alpha 150 of 255 makes the hatch lines partly see-through, and the
					// transparent background lets the cell's own fill show between them. The
					// HatchBrush is disposed when the using block exits, after its pattern has
					// been painted into the texture bitmap.
					using (HatchBrush brush = new HatchBrush(HatchStyle.BackwardDiagonal, Color.FromArgb(150, color), Color.Transparent))
						return GetTextureBrushByHatchBrush(brush);
				case AppointmentStatusType.WorkingElsewhere:
					using (HatchBrush brush = new HatchBrush(HatchStyle.Percent75, Color.Transparent, Color.FromArgb(150, color)))
						return GetTextureBrushByHatchBrush(brush);
				case AppointmentStatusType.OutOfOffice:
					// OutOfOffice ignores the passed color and uses the default out-of-office
					// status color at alpha 15, a faint tint.
					return new SolidBrush(Color.FromArgb(15, PersistentAppointmentStatusCollection.GetDefaultStatusColor(AppointmentStatusType.OutOfOffice)));
				default: 
					// Any other status uses the given color at alpha 60.
					return new SolidBrush(Color.FromArgb(60, color));
			}
		}
		/// <summary>
		/// Timeline brushes take no color argument and always come from the fixed timeline palette
		/// above.
		/// </summary>
		public static Brush GetTimelineBrushByStatusType(AppointmentStatusType type) {
			switch (type) {
				case AppointmentStatusType.Tentative:
					using (HatchBrush brush = new HatchBrush(HatchStyle.BackwardDiagonal, TimelineTentativeColor1, TimelineTentativeColor2))
						return GetTextureBrushByHatchBrush(brush);
				case AppointmentStatusType.WorkingElsewhere:
					using (HatchBrush brush = new HatchBrush(HatchStyle.Percent75, TimelineWorkingElsewhereColor2, TimelineWorkingElsewhereColor1))
						return GetTextureBrushByHatchBrush(brush);
				case AppointmentStatusType.OutOfOffice:
					return new SolidBrush(TimelineOutOfOfficeColor);
				default:
					return new SolidBrush(TimelineBusyColor);
			}
		}

		public static Color GetTimelineCellBorderColorByStatusType(AppointmentStatusType type) {
			switch (type) {
				case AppointmentStatusType.Tentative:
					return TimelineTentativeBorderColor;
				case AppointmentStatusType.WorkingElsewhere:
					return TimelineWorkingElsewhereBorderColor;
				case AppointmentStatusType.OutOfOffice:
					return TimelineOutOfOfficeBorderColor;
				default:
					return TimelineBusyBorderColor;
			}
		}
		/// <summary>
		/// Paints the hatch over the whole 8x8 bitmap and wraps the bitmap in a TextureBrush. The
		/// graphics object and the bitmap are disposed before the method returns.
		/// </summary>
		static Brush GetTextureBrushByHatchBrush(HatchBrush brush) {
			using (Bitmap prepareBitmap = new Bitmap(TextureSize.Width, TextureSize.Height)) {
				using (Graphics prepareGraphics = Graphics.FromImage(prepareBitmap)) {
					prepareGraphics.FillRectangle(brush, 0, 0, TextureSize.Width, TextureSize.Height);
				}
				return new TextureBrush(prepareBitmap);
			}
		}
		/// <summary>
		/// Recovers the status color from a brush made by GetBrushFromAppointmentStatusType. For
		/// Tentative it is the hatch foreground, and for WorkingElsewhere the hatch background. If
		/// the brush is solid, that color is used, and any other brush or null gives White.
		/// </summary>
		public static Color GetColorFromAppointmentStatusType(AppointmentStatusType type, Brush brush) {
			HatchBrush hatchBrush = brush as HatchBrush;
			SolidBrush solidBrush = brush as SolidBrush;
			switch (type) {
				case AppointmentStatusType.Tentative:
					return hatchBrush != null ? hatchBrush.ForegroundColor : (solidBrush != null ? solidBrush.Color : Color.White);
				case AppointmentStatusType.WorkingElsewhere:
					return hatchBrush != null ? hatchBrush.BackgroundColor : (solidBrush != null ? solidBrush.Color : Color.White);
				default:
					return solidBrush != null ? solidBrush.Color : Color.White;
			}
		}
		/// <summary>
		/// Reads a color without knowing the status: a solid color, else a hatch background, else
		/// White. For a WorkingElsewhere brush from GetBrushFromAppointmentStatusType this yields
		/// the status color. For a Tentative one it yields White.
		/// </summary>
		public static Color GetColor(Brush brush) {
			SolidBrush solidBrush = brush as SolidBrush;
			if (solidBrush != null)
				return solidBrush.Color;
			HatchBrush hatchBrush = brush as HatchBrush;
			if (hatchBrush != null)
				return hatchBrush.BackgroundColor;
			return Color.White;
		}
	}
	#endregion  
}
