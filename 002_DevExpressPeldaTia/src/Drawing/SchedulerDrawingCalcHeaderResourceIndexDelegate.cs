/*
 * A callback that maps a header index to an int resource index.
 */
namespace DevExpress.PeldaTia.Drawing {
	#region inner types
	public delegate int CalcHeaderResourceIndexDelegate(int headerIndex);
   #endregion
}
