/*
 * Records a cell container's index, its fixed content height and an adjustable actual height, so
 * height redistribution can see how much room is left.
 */
using System;

namespace DevExpress.PeldaTia.Internal {
	internal class ContainerHeightInfo {
		readonly int contentHeight;
		int actualHeight;
		readonly int containerIndex;
		public ContainerHeightInfo(int containerIndex, int actualHeight, int contentHeight) {
			this.containerIndex = containerIndex;
			this.actualHeight = actualHeight;
			this.contentHeight = contentHeight;
		}
		public int ContainerIndex { get { return containerIndex; } }
		public int ContentHeight { get { return contentHeight; } }
		public int ActualHeight {
			get { return actualHeight; }
			set { actualHeight = value; }
		}
		/// <summary>
		/// Never negative: actual 40 and content 55 give 0, actual 60 and content 45 give 15.
		/// </summary>
		public int AvailableSpace { get { return Math.Max(0, (ActualHeight - ContentHeight)); } }
	}
}
