using System.Collections;
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.PeldaTia {
	#region SchedulerColorSchemaCollectionBase
	/// <summary>
	/// The colour schemas resources are painted with: a resource with a colour of its own gets a
	/// schema made from it, the others take the collection's schemas in turn by their index.
	/// </summary>
	public class SchedulerColorSchemaCollectionBase<T> : NotificationCollection<T>, ISchedulerColorSchemaCollection<T> where T : SchedulerColorSchema {
		public virtual int Add(object value) {
			return ((IList)this).Add(value);
		}
		/// <summary>The schema made from argb when it is a colour (not 0), else the schema at index, counted round the collection.</summary>
		public SchedulerColorSchema GetSchema(int argb, int index) {
			if (argb != 0) {
				Color color = Color.FromArgb(argb);
				Color light = Color.FromArgb(color.A, (color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
				return new SchedulerColorSchema(color, light);
			}
			if (Count == 0)
				return new SchedulerColorSchema();
			return this[((index % Count) + Count) % Count];
		}
	}
	#endregion
}
