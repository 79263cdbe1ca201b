/*
 * Sets each cell layer's actual height from its content height, clamped against a target height;
 * the tile version applies that clamp to every layer independently.
 */
using System;
using DevExpress.Utils;
using DevExpress.PeldaTia.Drawing;
namespace DevExpress.PeldaTia.Native {
	#region CellLayersHeightCalculator
	public abstract class CellLayersHeightCalculator {
		public abstract void CalculateLayersHeight(CellsLayerInfos layers, bool canShrink, bool canGrow, int totalHeight);
	}
	#endregion
	public class TileCellLayersHeightCalculator : CellLayersHeightCalculator {
		public override void CalculateLayersHeight(CellsLayerInfos layers, bool canShrink, bool canGrow, int height) {
			for (int i = 0; i < layers.Count; i++) {
				CellsLayerInfoBase layerInfo = layers[i];
				layerInfo.ActualHeight = CalculateCore(layerInfo.ContentHeight, canShrink, canGrow, height);
			}
		}
		/// <summary>
		/// Content 30, height 50: no shrink gives 50, while shrink without grow keeps 30. With both
		/// false the Min runs last, so the result always equals height.
		/// </summary>
		protected internal virtual int CalculateCore(int totalContaintHeight, bool canShrink, bool canGrow, int height) {
			int resultHeight = totalContaintHeight;
			if (!canShrink)
				resultHeight = Math.Max(resultHeight, height);
			if (!canGrow)
				resultHeight = Math.Min(resultHeight, height);
			return resultHeight;
		}
	}
}
