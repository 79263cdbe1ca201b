/*
 * Holds the seven appearances a header is drawn with: the caption and its line, the alternate pair
 * of both, and three selection appearances. CreateAppearances makes each one by the inherited
 * CreateAppearance under the name of its property. The setters are protected, so only this class
 * or a derived one can replace an appearance object.
 */
using System;
using System.ComponentModel;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region BaseHeaderAppearance
	/// <summary>The appearances of a header: its caption and the line under it, the alternate (today) pair, and the selections.</summary>
	public class BaseHeaderAppearance : BaseAppearanceCollection {
		/// <summary>
		/// Content visibility makes the designer write the settings held inside the appearance
		/// object rather than assign a new object, which the protected setter would not allow
		/// anyway.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject HeaderCaption { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject HeaderCaptionLine { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject AlternateHeaderCaption { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject AlternateHeaderCaptionLine { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject Selection { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject HeaderSelection { get; protected set; }
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceObject HeaderAlternateSelection { get; protected set; }
		/// <summary>
		/// A property added to the class needs its line here as well, or it keeps its default null.
		/// </summary>
		protected override void CreateAppearances() {
			HeaderCaption = CreateAppearance("HeaderCaption");
			HeaderCaptionLine = CreateAppearance("HeaderCaptionLine");
			AlternateHeaderCaption = CreateAppearance("AlternateHeaderCaption");
			AlternateHeaderCaptionLine = CreateAppearance("AlternateHeaderCaptionLine");
			Selection = CreateAppearance("Selection");
			HeaderSelection = CreateAppearance("HeaderSelection");
			HeaderAlternateSelection = CreateAppearance("HeaderAlternateSelection");
		}
	}
	#endregion
}
