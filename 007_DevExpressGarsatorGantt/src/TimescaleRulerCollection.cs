/*
 * Immutable collection of TimescaleRuler values. Create overrides the base factory and returns a
 * TimescaleRulerCollection over the values it is given.
 */
using System.Collections.Generic;
using DevExpress.Mvvm;

namespace DevExpress.Garsator.Gantt {
    public sealed class TimescaleRulerCollection : ImmutableCollectionCore<TimescaleRuler, TimescaleRulerCollection> {
        public TimescaleRulerCollection() { }
        public TimescaleRulerCollection(IEnumerable<TimescaleRuler> values) : base(values) { }

        protected override TimescaleRulerCollection Create(IEnumerable<TimescaleRuler> values) => new TimescaleRulerCollection(values);
    }
}
