/*
 * Observable collection of strip line intervals, adding nothing to its base.
 */
using DevExpress.Garsator.Core;
namespace DevExpress.Garsator.Gantt.Native {
	public sealed class StripLineIntervalCollection : ObservableCollectionCore<StripLineInterval> {
	}
}
