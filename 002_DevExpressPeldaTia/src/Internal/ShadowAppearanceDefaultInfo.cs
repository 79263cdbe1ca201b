/*
 * Pairs a default appearance entry with a separate public name; the two-argument constructor
 * passes no default appearance to the base.
 */
using DevExpress.Utils;
namespace DevExpress.PeldaTia.Internal {
	class ShadowAppearanceDefaultInfo : AppearanceDefaultInfo {
		public ShadowAppearanceDefaultInfo(string name, string publicName, AppearanceDefault defaultAppearance) : base(name, defaultAppearance) {
			PublicName = publicName;
		}
		public ShadowAppearanceDefaultInfo(string name, string publicName) : base(name, null) {
			PublicName = publicName;
		}
		public string PublicName { get; }
	}
}
