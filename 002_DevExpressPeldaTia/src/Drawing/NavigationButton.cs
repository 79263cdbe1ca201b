using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Skins;
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Drawing {
	#region NavigationButton
	/// <summary>
	/// A button at a view's edge that moves to the previous or next appointment out of sight
	/// (Interval is the interval it moves to); its items are the arrow image and the caption.
	/// </summary>
	public abstract class NavigationButton : ViewInfoItemContainer {
		/// <summary>1 once the painter has combined the button's appearance (set with Interlocked).</summary>
		public int IsAppearanceCalculated;
		AppearanceObject appearance = new AppearanceObject();
		protected NavigationButton(AppearanceObject enabledAppearance, AppearanceObject disabledAppearance) {
			EnabledAppearance = enabledAppearance ?? new AppearanceObject();
			DisabledAppearance = disabledAppearance ?? new AppearanceObject();
			Visible = true;
			Enabled = true;
		}
		public AppearanceObject Appearance { get { return appearance; } }
		public AppearanceObject EnabledAppearance { get; private set; }
		public AppearanceObject DisabledAppearance { get; private set; }
		public bool Enabled { get; set; }
		public bool Visible { get; set; }
		public bool HotTracked { get { return HotTrackedInternal; } }
		public string DisplayText { get; set; }
		public ViewInfoVerticalTextItem DisplayTextItem { get; set; }
		public ViewInfoImageItem ImageItem { get; set; }
		/// <summary>The resource colour the button is tinted with, where ShouldColorize.</summary>
		public Color ResourceColor { get; set; }
		public bool ShouldColorize { get; set; }
		/// <summary>The cache of the skin elements tinted with resource colours the button is drawn from.</summary>
		internal DevExpress.PeldaTia.Native.ColoredSkinElementCache ColoredSkinElementCache { get; set; }
		public abstract string SkinElementName { get; }
		public abstract string SkinArrowElementName { get; }
		/// <summary>The arrow drawn where the look and feel gives none: pointing left for previous, right for next.</summary>
		public abstract Image DefaultImage { get; }
		/// <summary>Which image of the skin element shows the state: 0 normal, 1 hot-tracked, 2 disabled.</summary>
		public virtual int CalculateImageIndex() {
			if (!Enabled)
				return 2;
			return HotTracked ? 1 : 0;
		}
		public override SchedulerHitTest HitTestType { get { return SchedulerHitTest.NavigationButton; } }
		protected internal override bool AllowHotTrack { get { return Enabled; } }
		protected static Bitmap CreateArrowImage(bool pointsLeft) {
			Bitmap bitmap = new Bitmap(7, 9);
			using (Graphics graphics = Graphics.FromImage(bitmap)) {
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				Point[] points = pointsLeft
					? new[] { new Point(6, 0), new Point(6, 8), new Point(1, 4) }
					: new[] { new Point(0, 0), new Point(0, 8), new Point(5, 4) };
				graphics.FillPolygon(Brushes.Black, points);
			}
			return bitmap;
		}
		protected override void Dispose(bool disposing) {
			try {
				if (disposing && appearance != null) {
					appearance.Dispose();
					appearance = null;
				}
			}
			finally {
				base.Dispose(disposing);
			}
		}
	}
	#endregion
	#region NavigationButtonPrev
	public class NavigationButtonPrev : NavigationButton {
		static Image defaultImage;
		public NavigationButtonPrev(AppearanceObject enabledAppearance, AppearanceObject disabledAppearance)
			: base(enabledAppearance, disabledAppearance) {
		}
		public override string SkinElementName { get { return SchedulerSkins.SkinNavigationButtonPrev; } }
		public override string SkinArrowElementName { get { return SchedulerSkins.SkinNavigationButtonPrevArrow; } }
		public override Image DefaultImage { get { return defaultImage ?? (defaultImage = CreateArrowImage(true)); } }
	}
	#endregion
	#region NavigationButtonNext
	public class NavigationButtonNext : NavigationButton {
		static Image defaultImage;
		public NavigationButtonNext(AppearanceObject enabledAppearance, AppearanceObject disabledAppearance)
			: base(enabledAppearance, disabledAppearance) {
		}
		public override string SkinElementName { get { return SchedulerSkins.SkinNavigationButtonNext; } }
		public override string SkinArrowElementName { get { return SchedulerSkins.SkinNavigationButtonNextArrow; } }
		public override Image DefaultImage { get { return defaultImage ?? (defaultImage = CreateArrowImage(false)); } }
	}
	#endregion
	#region NavigationButtonPreliminaryLayoutResult
	/// <summary>What the first layout pass measured of a navigation button: its arrow image's size.</summary>
	public class NavigationButtonPreliminaryLayoutResult {
		public Size ImageSize { get; set; }
	}
	#endregion
	#region NavigationButtonCollection
	public class NavigationButtonCollection : DXCollection<NavigationButton> {
		public NavigationButtonCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
	}
	#endregion
}
