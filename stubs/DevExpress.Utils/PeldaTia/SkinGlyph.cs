// Stand-in for DevExpress.Skins.SkinGlyph (outside assembly): the glyph strip of a skin element, one image part a state.
namespace DevExpress.Skins {
	public class SkinGlyph : SkinImage {
	}
}
