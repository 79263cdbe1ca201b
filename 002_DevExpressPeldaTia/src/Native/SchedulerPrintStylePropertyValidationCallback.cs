/*
 * A callback that receives a print style property and a proposed value, both typed as object.
 */
#region Using Directives
using DevExpress.PeldaTia.Drawing.Internal;
using DevExpress.DalratraPrinting;
using DevExpress.PeldaTia.Printing;
using System.Linq.Expressions;
#endregion

namespace DevExpress.PeldaTia.Native {
	public delegate void SchedulerPrintStylePropertyValidationCallback(object property, object value);
}
