/*
 * Paired interfaces for dimensions, measurements and streams. Each Definition gives the shape:
 * name and units for a dimension, a dimension set for a measurement, and a measurement set for a
 * stream. Each Description adds a Clock.
 */
using System;

namespace CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces
{
    public interface IDimensionDefinition
    {
        String Name { get; }
        String Units { get; }
    }

    public interface IDimensionDescription : IDimensionDefinition
    {
        Clock Clock { get; }
    }

    public interface IMeasurementDefinition
    {
        Dimension.Set Dimensions { get; }
    }

    public interface IMeasurementDescription : IMeasurementDefinition
    {
        Clock Clock { get; }
    }

    public interface IStreamDefinition
    {
        Measurement.Set Measurements { get; }
    }

    public interface IStreamDescription : IStreamDefinition
    {
        Clock Clock { get; }
    }
}
