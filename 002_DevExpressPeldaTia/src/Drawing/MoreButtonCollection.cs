/*
 * A collection of MoreButton items whose uniqueness is judged per reference, with AddRange passing
 * each enumerated button to Add.
 */
using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.PeldaTia.Drawing {
	public class MoreButtonCollection : DXCollection<MoreButton> {
		public MoreButtonCollection() : base(DXCollectionUniquenessProviderType.PerReferenceUniqueness) {
		}
		public void AddRange(IEnumerable<MoreButton> moreButtons) {
			foreach (MoreButton moreButton in moreButtons)
				Add(moreButton);
		}
	}
}
