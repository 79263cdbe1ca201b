/*
 * Wraps a cell layer to read and change how much height it has above its content or minimum
 * height, and orders wrappers by that spare amount.
 */
using System;
using DevExpress.PeldaTia.Drawing;
using DevExpress.Utils;
using System.Collections;
namespace DevExpress.PeldaTia.Native {
	public class LayerHeightInfo : IComparable<LayerHeightInfo> {
		#region Fields
		readonly CellsLayerInfoBase layer;
		bool cutToMinHeight;
		#endregion
		public LayerHeightInfo(CellsLayerInfoBase layer, bool cutToMinHeight) {
			Guard.ArgumentNotNull(layer, "layer");
			this.layer = layer;
			this.cutToMinHeight = cutToMinHeight;
		}
		public bool CutToMinHeight { get { return cutToMinHeight; } }
		public int ActualHeight {
			get { return layer.ActualHeight; }
			set { layer.ActualHeight = value; }
		}
		public int AvailableSpace {
			get { 
				int contentHeight = cutToMinHeight ? layer.MinHeight : layer.ContentHeight;
				// With actual 40, min 25 and cutToMinHeight set, the result is 15. A layer shorter
				// than its content gives 0, never a negative value.
				return Math.Max(0, ActualHeight - contentHeight);
			}
		}
		#region IComparable<LayerHeightInfo> Members
		/// <summary>
		/// Sorting a list of these puts the layers with the least spare height first.
		/// </summary>
		public int CompareTo(LayerHeightInfo info) {
			return Comparer.Default.Compare(this.AvailableSpace, info.AvailableSpace);
		}
		#endregion
	}
}
