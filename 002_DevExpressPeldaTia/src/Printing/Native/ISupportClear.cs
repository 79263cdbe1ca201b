/*
 * A single-method contract for objects whose contents can be cleared.
 */
namespace DevExpress.PeldaTia.Printing.Native {
	interface ISupportClear {
		void Clear();
	}
}
