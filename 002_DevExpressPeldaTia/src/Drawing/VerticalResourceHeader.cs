using DevExpress.Utils.Drawing;
namespace DevExpress.PeldaTia.Drawing {
	#region VerticalResourceHeader
	/// <summary>A resource header standing beside its resource's cells (a timeline row, a category's weeks), at the left of them.</summary>
	public class VerticalResourceHeader : ResourceHeader {
		public VerticalResourceHeader(BaseHeaderAppearance appearance, SchedulerResourceHeaderOptions options)
			: base(appearance, options) {
		}
		protected override SchedulerHeader CreateCloneInstance() {
			return new VerticalResourceHeader(Appearance, Options);
		}
	}
	#endregion
}
