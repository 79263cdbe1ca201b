using System.ComponentModel;
namespace DevExpress.PeldaTia.Localization {
	/// <summary>
	/// A property description named by its resource id; the id stands as the text, since the
	/// library ships no description resources.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.All)]
	internal sealed class SRDescriptionAttribute : DescriptionAttribute {
		public SRDescriptionAttribute(string id) : base(id) {
		}
	}
}
