/*
 * Wraps one measurement stream of an EZDevice as a hot observable of time-stamped values and
 * controls how that stream stops. The constructor subscribes at once to the device's
 * measurement-stream events, errors and disconnections. It keeps only samples that fit the
 * stream's measurement set, and ends the sequence, with completion or an error, on a StopStream
 * event, a device error, a disconnection, a gap between samples longer than a frequency-derived
 * timeout, or a stop request that gets no reply in time. A shared completion state moves from not
 * completed to completing, which sends StopStream to the device, and then to completed when the
 * sequence ends; Stop, StopAsync, Dispose and the lag check all enter it through IsStopping.
 * Nested types describe a stream, the dimensions it records, its identity and its values, and
 * payload structs convert descriptions and values to and from bytes in a fixed field order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using static System.TimeSpan;
using System.Reactive.Threading.Tasks;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.DynamicSettings.Specialized;
using CalvoMex.EZAnything.Data.MeasurementStreams.Extensions;
using CalvoMex.EZAnything.Data.MeasurementStreams.Interfaces;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.MessageBuilderArguments;
using CalvoMex.EZAnything.Data.Payloads;
using CalvoMex.EZAnything.Data.Payloads.Interfaces;
using CalvoMex.EZAnything.Data.Models;
using static System.Reactive.Unit;
using System.ComponentModel;

namespace CalvoMex.EZAnything.Data.MeasurementStreams
{
    /// <summary>
    /// A stream starts receiving as soon as it is constructed, and construction goes through the
    /// CreateCurrent factories. Configured and Full run the same pipeline and add a configuration
    /// or a capability on top of it.
    /// </summary>
    public class Stream : IStreamDescription, IStreamDefinition, IEquatable<Stream>, IDisposable
    {
        /// <summary>
        /// Identity of this instance. Equals, GetHashCode and ID use only this value, so two
        /// streams built from the same description are still unequal.
        /// </summary>
        private readonly Guid guid;

        /// <summary>
        /// Builds a new EZSimpleDevice around the private device on each read. The disconnect
        /// filter in the constructor compares against it with ==, so that filter depends on how the
        /// wrapper defines equality.
        /// </summary>
        public EZSimpleDevice Device => new EZSimpleDevice(device);

        private readonly EZDevice device;

        /// <value>The amount of time the EZDevice has elapsed since the clocks' epoch.</value>
        public TimeSpan Delay { get; }
        /// <value>The amount of time to impose on the EZDevice's time-scale.</value>
        public TimeSpan Offset { get; }

        /// <value>Represents the clocks used for the measurement values.</value>
        public Clock Clock { get; }

        /// <value>Represents the measurements defined for the stream.</value>
        public Measurement.Set Measurements { get; }


        /// <value>Represents the measurement values received from the EZDevice.</value>
        public IObservable<Value> Values { get; }


        /// <summary>
        /// States of the completion field. It only moves forward: NOT_COMPLETED to IS_COMPLETING to
        /// IS_COMPLETED, or straight from NOT_COMPLETED to IS_COMPLETED when the sequence ends
        /// without any stop request.
        /// </summary>
        private const int
            NOT_COMPLETED = 0,
            IS_COMPLETING = 1,
            IS_COMPLETED = 2;
        /// <summary>
        /// Shared by IsStopping and IsCompleted and changed only through Interlocked calls, so
        /// concurrent stop requests and termination resolve to one transition.
        /// </summary>
        private int completion = NOT_COMPLETED;
        /// <summary>
        /// Fed into the pipeline through TakeUntil, where a value ends the received sequence.
        /// </summary>
        private readonly Subject<Unit> subjectForceStop = new Subject<Unit>();

        /// <value>Indicates whether the measurement stream has successfully completed.</value>
        /// <remarks>Once this property becomes <c>true</c>, it cannot revert back to <c>false</c>.</remarks>
        public bool IsCompleted
        {
            // True only in the final state; IsStopping reads false from then on, because both
            // getters test for one exact state.
            get => completion == IS_COMPLETED;

            // Only a transition to true is accepted. Passing false throws, which keeps the
            // completed state from being undone.
            private set
            {
                if (!value)
                    throw new ArgumentOutOfRangeException($"{nameof(IsCompleted)} can only be mutated to {true}.");

                // Exchange moves any earlier state to completed. Only when no stop was ever
                // requested (previous state NOT_COMPLETED) does it turn on byte logging and push
                // the force-stop signal; after a stop request, IsStopping has already set the
                // logging flag.
                if (Interlocked.Exchange(ref completion, IS_COMPLETED) == NOT_COMPLETED)
                {
                    device.messagingService.ShouldLogAccumulatedBytesToFile = true;
                    subjectForceStop.OnNext(default);
                }

                // Runs on every call, repeated ones included. A completed Rx subject ignores a
                // second OnCompleted, so calling this again does nothing harmful.
                subjectForceStop.OnCompleted();
                subjectStopping.OnCompleted();
            }
        }

        /// <summary>
        /// Emits once, when the stop request is sent. It drives the stop-response check built in
        /// the constructor.
        /// </summary>
        private readonly Subject<Unit> subjectStopping = new Subject<Unit>();
        /// <summary>
        /// Started when the stop request is sent. Its Elapsed value is compared with the projected
        /// stop-response due time to decide whether the device has failed to reply.
        /// </summary>
        private readonly Stopwatch completionStopwatch = new Stopwatch();

        /// <value>Indicates whether a request has been sent to stop the measurement stream.</value>
        /// <remarks>Once this property becomes <c>true</c>, it cannot revert back to <c>false</c>.</remarks>
        public bool IsStopping
        {
            // True only between the stop request and the end of the sequence.
            get => completion == IS_COMPLETING;

            private set
            {
                if (!value)
                    throw new ArgumentOutOfRangeException($"{nameof(IsStopping)} can only be mutated to {true}.");

                // CompareExchange succeeds only from NOT_COMPLETED. StopStream is therefore sent
                // at most once, and not at all if the sequence has already completed.
                if (Interlocked.CompareExchange(ref completion, IS_COMPLETING, NOT_COMPLETED) == NOT_COMPLETED)
                {
                    device.messagingService.ShouldLogAccumulatedBytesToFile = true;

                    // The message goes out before the stopwatch starts and before subjectStopping
                    // fires. The stopwatch must be running by then, because the deferred check
                    // reads its Elapsed value as soon as the signal arrives.
                    device.SendMessage(MessageType.MeasurementStream,
                                       new EmptyArgument(MeasurementStreamMessage.MessageCommand.StopStream));
                    completionStopwatch.Start();
                    subjectStopping.OnNext(default);
                }
            }
        }

        /// <param name="measurement">The measurement associated with the value(s).</param>
        public Measurement this[Measurement.Set.Key measurement] => new Measurement(this, measurement);

        public Measurement TryGet(Measurement.Set.Key measurement) => Measurement.TryCreate(this, measurement);

        /// <summary>
        /// Builds and connects the value pipeline here, so events that arrive before anyone
        /// subscribes to Values are not replayed to later subscribers.
        /// </summary>
        private Stream(EZDevice device, Guid guid, Clock clock, Measurement.Set measurements, TimeSpan delay, TimeSpan offset)
        {
            this.device = device;
            this.guid = guid;

            Delay = delay;
            Offset = offset;

            Clock = clock;
            Measurements = measurements;

            // Lower bound for the sample-gap timeout, and the base of the stop-response projection
            // below.
            var stopTimeout = FromSeconds(5);

            // Computes the allowed gap between samples. For each dimension with a nonzero
            // frequency setting, it takes one and a half sample periods, never less than five
            // seconds, and then takes the minimum over all dimensions. For 100 Hz and 0.1 Hz
            // dimensions, 0.015 s rises to 5 s and 10 s becomes 15 s, so the result is 5 s. With
            // no nonzero frequency, DefaultIfEmpty yields TimeSpan.MaxValue.
            var lowestFrequency = measurements.Definitions.SelectMany(definition => definition.Dimensions.Definitions)
                                                          .Select(MeasurementType.From)
                                                          .Select(type => type?.GetFrequencySetting(Device))
                                                          .Select(setting => setting?.Hertz ?? 0)
                                                          .Where(hertz => hertz != 0)
                                                          .Select(hertz => 1.0 / hertz)
                                                          .Select(seconds => seconds * 1.5)
                                                          .Select(seconds => Math.Max(seconds, stopTimeout.TotalSeconds))
                                                          .Select(FromSeconds)
                                                          .DefaultIfEmpty(MaxValue)
                                                          .Min();
            // Upper cap for the Timeout operator. When the computed gap is MaxValue or otherwise
            // larger, this value is used instead.
            var maximumTimeout = FromMilliseconds(4294967294d);

            // Turns the first MeasurementStream error reported by the device into a thrown
            // exception. TakeUntil passes that exception on as an error on Values.
            var spy
                = device.GetErrors(MessageType.MeasurementStream).Select<IError, Unit>(e => throw e.CreateException());

            // Watches for the first disconnect of this stream's device. A Connection-type event
            // yields a value that makes TakeUntil complete Values normally; every other type,
            // including unknown ones, throws the event's exception and ends Values with that
            // error.
            var disconnected
                = Observable
                    .FromEventPattern<DisconnectedEventArgs>(h => device.Disconnected += h,
                                                             h => device.Disconnected -= h)
                    .Select(p => p.EventArgs)
                    .Where(e => e.Device == Device)
                    .Take(1)
                    .Select(e =>
                    {
                        switch (e.Type)
                        {
                            case DisconnectType.Connection:
                                return Default;

                            // Fall through to thrown below.
                            case DisconnectType.Disconnection:
                            case DisconnectType.ConnectionTimeout:
                            default:
                                break;
                        }

                        throw e.ToException();
                    });

            // Raw measurement-stream events of the device, both samples and command replies.
            var received
                = Observable
                    .FromEventPattern<IMeasurementStreamEventArgs>(h => device.ReceivedMeasurementStream += h,
                                                       h => device.ReceivedMeasurementStream -= h);

            // Device timestamp of the first accepted sample. It is set once and captured by the
            // projection below, which measures later timestamps from it.
            Nullable<TimeSpan> sampleTimeFirst = default;

            // The timeout imposed by EZDevice when it hasn't received a completion response.
            var stopResponseDueTime = stopTimeout + FromSeconds(5);
            // Wall-clock time since construction. It is compared with device time to measure how
            // far delivery lags behind sampling.
            var streamStopwatch = Stopwatch.StartNew();

            // Order matters here. The stop, error, disconnect and force-stop conditions see every
            // event before the sample filter runs, so a non-sample StopStream reply still ends the
            // stream. Filtering then keeps only samples whose measurement and dimensions fit
            // Measurements. Timeout errors when no such sample arrives within the computed gap,
            // and for the first sample the gap is counted from subscription.
            var container
                = received
                    // Project event args.
                    .Select(p => p.EventArgs)
                    .TakeUntil(e => e.Command == MeasurementStreamMessage.MessageCommand.StopStream)
                    .TakeUntil(spy)
                    .TakeUntil(disconnected)
                    .TakeUntil(subjectForceStop)
                    // Filter value(s).
                    .OfType<ReceivedSampleEventArgs>()
                    // Project sample.
                    .Select(e => e.Sample)
                    // Filter value(s).
                    .Where(v => v.IsCompatibleWith(Measurements))
                    .Timeout(lowestFrequency < maximumTimeout ? lowestFrequency : maximumTimeout)
                    .Publish(values =>
                    {
                        // Maintains last projected time.
                        var projectedStopResponseDueTime = Zero;

                        // Every time a new value is emitted, update the projected completion time.
                        var respond
                            = values.Select(v =>
                            {
                                // Device time of this sample, as a TimeSpan.
                                var sampleTimeProjected = v.Timestamp.ToTimeSpan();
                                var streamElapsed = streamStopwatch.Elapsed;

                                // The first sample to pass the filters becomes the zero point for
                                // all later device times.
                                if (!sampleTimeFirst.HasValue)
                                    sampleTimeFirst = sampleTimeProjected;

                                // For example, a first sample stamped 2.0 s and this one stamped
                                // 5.0 s give 3.0 s of device time.
                                sampleTimeProjected -= sampleTimeFirst.GetValueOrDefault();

                                // Lag of delivery behind sampling. With 3.0 s of device time seen
                                // 8.5 s after construction, the lag is 5.5 s.
                                var streamElapsedProjected = streamElapsed - sampleTimeProjected;

                                // The stop reply is expected within stopTimeout plus the current
                                // lag: 5 s + 5.5 s = 10.5 s. Each new sample overwrites this
                                // shared value.
                                projectedStopResponseDueTime = stopTimeout + streamElapsedProjected;

                                // Once the projection exceeds stopResponseDueTime (10 s), that is,
                                // once the lag is over 5 s, a stop is requested; 10.5 s > 10 s
                                // triggers it. Later calls do nothing, because the setter only
                                // moves forward from NOT_COMPLETED.
                                if (projectedStopResponseDueTime > stopResponseDueTime)
                                    IsStopping = true;

                                // The returned value only feeds the merge. respond is subscribed
                                // through hasNotResponded, so lag tracking runs as part of that
                                // subscription.
                                return Default;
                            });

                        // Once stopping, check whether the projected stop-response due-time has passed.
                        var hasNotResponded
                            = subjectStopping
                                .Select(stop => Observable.Return(stop))
                                .Select(signal => Observable.Defer(() =>
                                {
                                    // Each subscription re-reads the projection, which newer
                                    // samples may have pushed later, and delays by the remaining
                                    // difference. If the due time has already passed, the signal
                                    // goes through at once. Repeat resubscribes after every delay,
                                    // so this polls until the due time has passed.
                                    var elapsed = completionStopwatch.Elapsed;
                                    if (projectedStopResponseDueTime > elapsed)
                                        return signal.Delay(projectedStopResponseDueTime - elapsed);
                                    return signal;
                                }))
                                .Select(signal => signal.Repeat())
                                .Switch()
                                .Merge(respond)
                                .Do(_ =>
                                {
                                    // Throws only while the stream is still in the stopping state
                                    // and past the projected due time. The TimeoutException ends
                                    // Values through TakeUntil. The check also runs on every
                                    // sample merged in from respond. If the device replies first,
                                    // the sequence ends and IsCompleted leaves the stopping state,
                                    // so the check no longer fires.
                                    if (completionStopwatch.Elapsed > projectedStopResponseDueTime && IsStopping)
                                        throw new TimeoutException("EZDevice did not respond to StopStream request.");
                                })
                                .IgnoreElements();

                        // hasNotResponded never emits elements, so it affects values only through
                        // the error it raises.
                        return values.TakeUntil(hasNotResponded);
                    })
                    .Finally(() => IsCompleted = true)
                    .Publish();

            // Connecting here starts every subscription, event handlers included. The pipeline
            // runs whether or not Values has subscribers. When it ends for any reason, the Finally
            // step marks the stream completed.
            container.Connect();

            // AsObservable hides the connectable sequence, so callers cannot connect it again.
            Values = Observable.AsObservable(container);
        }

        /// <summary>
        /// Requires a device and a description. A fresh GUID on each call makes the new stream
        /// unequal to every other stream.
        /// </summary>
        internal static Stream CreateCurrent(EZDevice device, Description description)
        {
            if (device is null)
                throw new ArgumentNullException(nameof(device));

            if (description is null)
                throw new ArgumentNullException(nameof(description));

            return new Stream(device, Guid.NewGuid(), description.Clock, description.Measurements, description.Delay, description.Offset);
        }

        /// <summary>
        /// Wraps a stream definition as what a stream can record; equality and hashing follow that
        /// definition. DefineConfigured keeps, for each measurement, only the dimensions whose
        /// specifier appears in the configuration and is not excluded. Dimensions missing from the
        /// configuration are dropped as well, because the join is an inner join, and measurements
        /// left with no dimensions are omitted.
        /// </summary>
        public sealed class Capability : IEquatable<Capability>
        {
            public Definition Stream { get; }

            /// <summary>
            /// A capability without a definition is rejected here.
            /// </summary>
            internal Capability(Definition stream) => Stream = stream ?? throw new ArgumentNullException(nameof(stream));

            /// <summary>Configures the open set of dimensions based on the given configuration, removing the ones associated to any excluded inputs to create a closed subset.</summary>
            public Definition DefineConfigured(Configuration configuration)
                => new Definition(new Measurement.Set(from measurement in Stream.Measurements
                                                      let dimensionSet = new Dimension.Set(
                                                          from dimension in measurement.Definition.Dimensions
                                                          let specifier = dimension.Key.Specify(measurement.Key)
                                                          join configured in configuration.Dimensions on specifier equals configured.Specifier
                                                          where !configured.Configuration.IsExcluded
                                                          select dimension.Definition)
                                                      where dimensionSet.Count > 0
                                                      select new Measurement.Definition(dimensionSet)));

            public override bool Equals(object obj) => Equals(obj as Capability);

            public bool Equals(Capability other)
                => other != null && EqualityComparer<Definition>.Default.Equals(Stream, other.Stream);

            /// <summary>
            /// Mixes a fixed seed with the definition's hash, so equal capabilities hash alike.
            /// </summary>
            public override int GetHashCode() => -1862320819 + EqualityComparer<Definition>.Default.GetHashCode(Stream);

            /// <summary>
            /// Goes through EqualityComparer, so a null on either side is handled before
            /// Equals(Capability) runs; two nulls compare equal.
            /// </summary>
            public static bool operator ==(Capability left, Capability right)
                => EqualityComparer<Capability>.Default.Equals(left, right);

            public static bool operator !=(Capability left, Capability right) => !(left == right);
        }

        /// <summary>Represents possible exclusions to a stream capability.</summary>
        public readonly struct Configuration : IEquatable<Configuration>
        {
            /// <summary>Maintains properties for a dimension which relate to a bound stream context.</summary>
            public DimensionDictionary Dimensions { get; }

            /// <summary>
            /// Wraps an existing dictionary. ExcludeDimension uses it to produce a changed copy.
            /// </summary>
            internal Configuration(DimensionDictionary dimensions) => Dimensions = dimensions;

            /// <summary>Creates an initial configuration based on a capability.</summary>
            public Configuration(Capability capability)
            {
                // A configuration can only be derived from an existing capability.
                if (capability is null)
                    throw new ArgumentNullException(nameof(capability));

                // Starts with one entry per dimension of every measurement in the capability, each
                // holding the default Dimension.Configuration.
                Dimensions
                    = new DimensionDictionary(from measurement in capability.Stream.Measurements
                                              from dimension in measurement.Definition.Dimensions
                                              let specifier = new Dimension.Specifier(measurement.Key, dimension.Key)
                                              select new Dimension.Configuration.Specific(specifier, default(Dimension.Configuration)));
            }

            /// <summary>Returns a clone with the given dimension excluded from the capability.</summary>
            /// <param name="dimension">The source of the exclusion.</param>
            public Configuration ExcludeDimension(Dimension.Specifier dimension)
            {
                // Marks the given dimension as excluded.
                var configuration = new Dimension.Configuration(isExcluded: true);
                // SetItem adds or replaces the entry, so excluding a dimension that is not listed
                // adds it. This instance stays unchanged.
                return new Configuration(Dimensions.Configure(dimension, configuration));
            }

            public override string ToString() => $"{nameof(Dimensions)}: {Dimensions}";

            public override bool Equals(object obj) => obj is Configuration other && Equals(other);
            public bool Equals(Configuration other) => Dimensions.Equals(other.Dimensions);

            /// <summary>
            /// Hashes only Dimensions, matching Equals.
            /// </summary>
            public override int GetHashCode() => 2025195088 + Dimensions.GetHashCode();

            public static bool operator ==(Configuration left, Configuration right) => left.Equals(right);
            public static bool operator !=(Configuration left, Configuration right) => !(left == right);

            /// <summary>A strict subset of a dictionary for a given collection of dimension specifiers.</summary>
            public readonly struct DimensionDictionary : IReadOnlyCollection<Dimension.Configuration.Specific>, IEquatable<DimensionDictionary>
            {
                /// <summary>
                /// Null in default(DimensionDictionary). Every member reads through Dictionary,
                /// which substitutes the shared empty dictionary, so a default instance behaves as
                /// empty.
                /// </summary>
                private readonly ImmutableDictionary<Dimension.Specifier, Dimension.Configuration> dictionary;
                private ImmutableDictionary<Dimension.Specifier, Dimension.Configuration> Dictionary => dictionary ?? ImmutableDictionary<Dimension.Specifier, Dimension.Configuration>.Empty;

                private DimensionDictionary(ImmutableDictionary<Dimension.Specifier, Dimension.Configuration> dictionary) => this.dictionary = dictionary;
                internal DimensionDictionary(IEnumerable<Dimension.Configuration.Specific> configurations)
                {
                    // A null source is rejected. An empty source gives an empty dictionary.
                    if (configurations is null)
                        throw new ArgumentNullException(nameof(configurations));

                    // Keys are the specifiers and values their configurations.
                    dictionary = configurations.ToImmutableDictionary(specific => specific.Specifier,
                                                                      specific => specific.Configuration);
                }

                /// <inheritdoc />
                public int Count => Dictionary.Count;

                /// <summary>
                /// Enumerates the dimension specifiers held in the dictionary.
                /// </summary>
                public IEnumerable<Dimension.Specifier> Specifiers => Dictionary.Keys;

                /// <summary>
                /// A default instance reports false for every specifier.
                /// </summary>
                public bool Has(Dimension.Specifier dimension) => Dictionary.ContainsKey(dimension);

                /// <summary>
                /// Returns null for an absent specifier. The indexer below turns that null into a
                /// KeyNotFoundException.
                /// </summary>
                public Dimension.Configuration? TryGet(Dimension.Specifier dimension)
                    => Has(dimension)
                           ? Dictionary[dimension]
                           : (Dimension.Configuration?)null;

                /// <summary>
                /// Throws KeyNotFoundException, naming the dictionary and the dimension, when the
                /// specifier is absent.
                /// </summary>
                public Dimension.Configuration this[Dimension.Specifier dimension]
                    => TryGet(dimension)
                           is Dimension.Configuration configuration
                           ? configuration
                           : throw new KeyNotFoundException($"Dictionary {{{this}}} does not have configuration for dimension: {dimension}.");

                /// <summary>
                /// Returns a new wrapper. The immutable dictionary leaves this one untouched.
                /// </summary>
                internal DimensionDictionary Configure(Dimension.Specifier dimension, Dimension.Configuration configuration)
                    => new DimensionDictionary(Dictionary.SetItem(dimension, configuration));

                /// <summary>
                /// With two entries a and b this gives "(2) {a} | {b}".
                /// </summary>
                public override string ToString() => $"({Count}) {{{string.Join("} | {", this)}}}";

                /// <summary>
                /// Rebuilds Specific pairs from the dictionary on each enumeration. The order
                /// follows the immutable dictionary and is not guaranteed to match insertion order.
                /// </summary>
                public IEnumerator<Dimension.Configuration.Specific> GetEnumerator()
                    => (from pair in Dictionary
                        select new Dimension.Configuration.Specific(pair.Key, pair.Value)).GetEnumerator();

                IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

                public override bool Equals(object obj) => obj is DimensionDictionary other && Equals(other);
                /// <summary>
                /// Two default instances compare equal, because both read the same shared empty
                /// dictionary.
                /// </summary>
                public bool Equals(DimensionDictionary other)
                    => EqualityComparer<ImmutableDictionary<Dimension.Specifier, Dimension.Configuration>>.Default.Equals(Dictionary, other.Dictionary);

                public override int GetHashCode() => 2115495837 + EqualityComparer<ImmutableDictionary<Dimension.Specifier, Dimension.Configuration>>.Default.GetHashCode(Dictionary);

                public static bool operator ==(DimensionDictionary left, DimensionDictionary right) => left.Equals(right);
                public static bool operator !=(DimensionDictionary left, DimensionDictionary right) => !(left == right);
            }
        }

        /// <summary>A measurement stream with a specific closed subset of dimensions to record with the given stream's source configuration.</summary>
        public sealed class Configured : Stream
        {
            /// <summary>Indicates which dimensions should be recorded.</summary>
            public Configuration Configuration { get; }

            /// <summary>
            /// Stores the configuration beside the same pipeline that the base constructor builds.
            /// </summary>
            private Configured(EZDevice device, Guid guid, Clock clock, Measurement.Set measurements, TimeSpan delay, TimeSpan offset, Configuration configuration)
                : base(device, guid, clock, measurements, delay, offset) => Configuration = configuration;

            /// <summary>
            /// Same checks as Stream.CreateCurrent. The configuration is stored as given, without a
            /// null check, since it is a struct.
            /// </summary>
            internal static Configured CreateCurrent(EZDevice device, Description description, Configuration configuration)
            {
                if (device is null)
                    throw new ArgumentNullException(nameof(device));

                if (description is null)
                    throw new ArgumentNullException(nameof(description));

                // A fresh GUID makes this stream distinct from every other stream.
                return new Configured(device, Guid.NewGuid(), description.Clock, description.Measurements, description.Delay, description.Offset, configuration);
            }
        }

        /// <summary>Represents stream dimension(s) associated with production that are available for capture.</summary>
        public sealed class Definition : StreamDefinition.Base, IEquatable<Definition>
        {
            /// <summary>
            /// Holds only a measurement set. Clock, delay and offset play no part in a definition.
            /// </summary>
            public Definition(Measurement.Set measurements) : base(measurements) { }
            /// <summary>
            /// Copies the stream's measurements, so any stream with equal measurements yields an
            /// equal definition.
            /// </summary>
            public Definition(Stream stream) : this(stream.Measurements) { }

            /// <summary>
            /// Delegates the comparison to StreamDefinition.Equals.
            /// </summary>
            public bool Defines(Stream stream) => StreamDefinition.Equals(this, stream);

            public override bool Equals(object obj) => Equals(obj as Definition);
            /// <summary>
            /// A null argument or another type compares unequal. Only Measurements is compared.
            /// </summary>
            public bool Equals(Definition other) => other is Definition definition && Measurements.Equals(definition.Measurements);

            /// <summary>
            /// Hashes only Measurements, matching Equals.
            /// </summary>
            public override int GetHashCode() => 1854126736 + Measurements.GetHashCode();

            public static bool operator ==(Definition left, Definition right) => left.Equals(right);
            public static bool operator !=(Definition left, Definition right) => !(left == right);
        }

        /// <summary>Represents measurement stream properties without circumventing consistency.</summary>
        public sealed class Description : StreamDescription.Base, IEquatable<Description>
        {
            /// <inheritdoc cref="Stream.Delay" />
            /// <remarks>This member is used to compare equality and create descriptions of <see cref="Stream" />.</remarks>
            public TimeSpan Delay { get; }
            /// <inheritdoc cref="Stream.Offset" />
            /// <remarks>This member is used to compare equality and create descriptions of <see cref="Stream" />.</remarks>
            public TimeSpan Offset { get; }

            /// <summary>
            /// Clock and measurements go to the base description. Delay and offset are kept here
            /// because the base does not hold them.
            /// </summary>
            public Description(Clock clock, Measurement.Set measurements, TimeSpan delay, TimeSpan offset) : base(clock, measurements)
            {
                Delay = delay;
                Offset = offset;
            }
            /// <summary>
            /// Copies all four properties from a live stream.
            /// </summary>
            public Description(Stream stream) : this(stream.Clock, stream.Measurements, stream.Delay, stream.Offset) { }

            /// <summary>
            /// Returns only clock and measurements. Delay and Offset are left out.
            /// </summary>
            public void Deconstruct(out Clock clock, out Measurement.Set measurements)
            {
                clock = Clock;
                measurements = Measurements;
            }

            /// <summary>
            /// Delegates the comparison to StreamDescription.Equals.
            /// </summary>
            public bool Describes(Stream stream) => StreamDescription.Equals(this, stream);

            public override bool Equals(object obj) => Equals(obj as Description);
            /// <summary>
            /// All four properties must match. A null argument compares unequal.
            /// </summary>
            public bool Equals(Description other)
                => other is Description description
               && Delay == description.Delay
               && Offset == description.Offset
               && Clock.Equals(description.Clock)
               && Measurements.Equals(description.Measurements);

            /// <summary>
            /// Each step multiplies by a fixed factor and adds the next field's hash, over the same
            /// four fields Equals compares, so equal descriptions hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = -570371691;
                hashCode = hashCode * -1521134295 + Delay.GetHashCode();
                hashCode = hashCode * -1521134295 + Offset.GetHashCode();
                hashCode = hashCode * -1521134295 + Clock.GetHashCode();
                hashCode = hashCode * -1521134295 + Measurements.GetHashCode();
                return hashCode;
            }

            /// <summary>
            /// Routed through EqualityComparer so null operands are handled.
            /// </summary>
            public static bool operator ==(Description left, Description right) => EqualityComparer<Description>.Default.Equals(left, right);
            public static bool operator !=(Description left, Description right) => !(left == right);


            #region Backwards Compatibility

            /// <summary>
            /// Descriptions read from a payload carry zero Delay and Offset, since the payload
            /// holds only clock and measurements.
            /// </summary>
            internal Description(Payload payload) : this((Clock)payload.Clock, new Measurement.Set(payload.Measurements.Select(Measurement.Definition.FromPayload)), default, default) { }

            internal static Payload ToPayload(Description header) => new Payload(header);
            internal static Description FromPayload(Payload payload) => new Description(payload);

            /// <summary>
            /// Byte form of a description, holding only the clock and the measurement definitions.
            /// </summary>
            internal struct Payload : IPayload, IEquatable<Payload>
            {
                public Clock.Payload Clock;
                public SequencePayload<Measurement.Definition.Payload> Measurements;

                public Payload(Description header)
                {
                    // Converting a null description is rejected.
                    if (header is null)
                        throw new ArgumentNullException(nameof(header));

                    // Measurement definitions are converted one at a time, in the set's order.
                    Clock = (Clock.Payload)header.Clock;
                    Measurements = SequencePayload.ToSequencePayload(from definition in header.Measurements.Definitions
                                                                     select Measurement.Definition.ToPayload(definition));
                }

                /// <summary>
                /// Byte layout is the clock bytes followed by the measurement bytes.
                /// ParsePayloadBytes must read in this same order.
                /// </summary>
                public IEnumerable<byte> GetPayloadBytes() => Clock.GetPayloadBytes()
                                                               .Concat(Measurements.GetPayloadBytes());

                public void ParsePayloadBytes(byte[] payload, int index)
                {
                    // Clock parsing advances index by reference, so the measurement sequence
                    // starts right after the clock bytes.
                    Clock.ParsePayloadBytes(payload, ref index);
                    Measurements.ParsePayloadBytes(payload, index);
                }

                public override string ToString() => $"@{Clock} {Measurements}";

                public override bool Equals(object obj) => obj is Payload other && Equals(other);
                /// <summary>
                /// Compares both fields, in the same order that GetHashCode combines them.
                /// </summary>
                public bool Equals(Payload other) => Clock.Equals(other.Clock) && Measurements.Equals(other.Measurements);

                public override int GetHashCode()
                {
                    var hashCode = -570371691;
                    hashCode = hashCode * -1521134295 + Clock.GetHashCode();
                    hashCode = hashCode * -1521134295 + Measurements.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                public static bool operator !=(Payload left, Payload right) => !(left == right);
            }
            #endregion
        }

        /// <summary>A measurement stream without circumventing a closed subset of dimensions.</summary>
        public sealed class Full : Stream
        {
            /// <summary>
            /// Each read builds a new capability from this stream's own measurements.
            /// </summary>
            public new Capability Capability => new Capability(new Definition(this));

            /// <summary>
            /// Adds nothing to the base pipeline.
            /// </summary>
            private Full(EZDevice device, Guid guid, Clock clock, Measurement.Set measurements, TimeSpan delay, TimeSpan offset) : base(device, guid, clock, measurements, delay, offset) { }

            /// <summary>
            /// Hides Stream.CreateCurrent so that callers get the Full variant; it performs the
            /// same null checks.
            /// </summary>
            internal new static Full CreateCurrent(EZDevice device, Description description)
            {
                if (device is null)
                    throw new ArgumentNullException(nameof(device));

                if (description is null)
                    throw new ArgumentNullException(nameof(description));

                return new Full(device, Guid.NewGuid(), description.Clock, description.Measurements, description.Delay, description.Offset);
            }
        }

        /// <summary>
        /// Value-type handle to a stream's identity that can be held without the stream itself.
        /// </summary>
        public readonly struct ID : IEquatable<ID>
        {
            public Guid Guid { get; }

            public ID(Guid guid) => Guid = guid;

            /// <summary>
            /// Reads the private GUID, so ID(a) equals ID(b) exactly when stream a equals stream b.
            /// </summary>
            public ID(Stream stream) : this(stream.guid) { }

            /// <summary>
            /// Prints the hash code rather than the GUID, so distinct IDs can print alike.
            /// </summary>
            public override string ToString() => $"{GetHashCode()}";

            public override bool Equals(object obj) => obj is ID other && Equals(other);
            public bool Equals(ID other) => Guid.Equals(other.Guid);

            /// <summary>
            /// Hashes only the GUID, matching Equals.
            /// </summary>
            public override int GetHashCode() => -737073652 + Guid.GetHashCode();

            public static bool operator ==(ID left, ID right) => left.Equals(right);
            public static bool operator !=(ID left, ID right) => !(left == right);
        }

        /// <summary>Represents a time-stamped measurement value produced by EZDevice measurement stream(s) directly from the hardware's measurement events.</summary>
        public readonly struct Value : IEquatable<Value>
        {
            #region Backwards Compatibility

            /// <summary>
            /// Byte form of a value: timestamp, measurement key and samples, in that order.
            /// </summary>
            internal struct Payload : IPayload, IEquatable<Payload>
            {
                public Timestamp.Payload Timestamp;
                public Measurement.Set.Key.Payload Measurement;
                public SequencePayload<Sample.Payload> Samples;

                public Value Value
                {
                    // Each get builds a new Value, converting every sample payload. Each set
                    // replaces all three fields.
                    get => new Value((Timestamp)Timestamp, (Measurement.Set.Key)Measurement, new Sample.Map(Samples.Select(Sample.FromPayload)));
                    set
                    {
                        Timestamp = (Timestamp.Payload)value.Timestamp;
                        Measurement = (Measurement.Set.Key.Payload)value.Measurement;
                        Samples = SequencePayload.ToSequencePayload(value.Samples.Values.Select(Sample.ToPayload));
                    }
                }

                /// <summary>
                /// Layout is timestamp, then measurement key, then samples. ParsePayloadBytes reads
                /// in this same order.
                /// </summary>
                public IEnumerable<byte> GetPayloadBytes() => Timestamp.GetPayloadBytes()
                                                                       .Concat(Measurement.GetPayloadBytes())
                                                                       .Concat(Samples.GetPayloadBytes());

                public void ParsePayloadBytes(byte[] payload, int index)
                {
                    // The first two parsers advance index by reference, so each field starts where
                    // the previous one ended.
                    Timestamp.ParsePayloadBytes(payload, ref index);
                    Measurement.ParsePayloadBytes(payload, ref index);
                    Samples.ParsePayloadBytes(payload, index);
                }

                public override string ToString() => $"{Timestamp}µs - ({Measurement}) [{Samples}]";

                #region Implicit

                /// <summary>
                /// Both conversions go through the Value property, so they convert the same way as
                /// its getter and setter.
                /// </summary>
                public static implicit operator Value(Payload payload) => payload.Value;
                public static implicit operator Payload(Value value) => new Payload { Value = value };

                #endregion

                public override bool Equals(object obj) => obj is Payload other && Equals(other);
                /// <summary>
                /// Compares all three payload fields.
                /// </summary>
                public bool Equals(Payload other)
                    => Timestamp.Equals(other.Timestamp)
                       && Measurement.Equals(other.Measurement)
                       && Samples.Equals(other.Samples);

                public override int GetHashCode()
                {
                    var hashCode = -913256486;
                    hashCode = hashCode * -1521134295 + Timestamp.GetHashCode();
                    hashCode = hashCode * -1521134295 + Measurement.GetHashCode();
                    hashCode = hashCode * -1521134295 + Samples.GetHashCode();
                    return hashCode;
                }

                public static bool operator ==(Payload left, Payload right) => left.Equals(right);
                public static bool operator !=(Payload left, Payload right) => !(left == right);
            }

            /// <summary>
            /// Both helpers rely on the implicit operators of Payload.
            /// </summary>
            internal static Payload ToPayload(Value value) => value;
            internal static Value FromPayload(Payload payload) => payload;

            #endregion

            /// <value>The time the <see cref="Sample.Map" /> value was recorded by EZDevice.</value>
            public Timestamp Timestamp { get; }

            /// <value>The measurement <see cref="Samples" /> values were recorded for.</value>
            public Measurement.Set.Key Measurement { get; }

            /// <value>The dimension(s) the measurement values were recorded for.</value>
            public Sample.Map Samples { get; }

            /// <summary>
            /// Stores the three parts as given, without validation. IsCompatibleWith checks them
            /// against a measurement set.
            /// </summary>
            public Value(Timestamp timestamp, Measurement.Set.Key measurement, Sample.Map samples)
            {
                Timestamp = timestamp;
                Measurement = measurement;
                Samples = samples;
            }

            /// <summary>
            /// Returns the same three parts the constructor takes.
            /// </summary>
            public void Deconstruct(out Timestamp timestamp, out Measurement.Set.Key measurement, out Sample.Map samples)
            {
                timestamp = Timestamp;
                measurement = Measurement;
                samples = Samples;
            }

            /// <returns><c>true</c> if the closed subset of values are defined in respective order and with no excess values, otherwise <c>false</c>.</returns>
            /// <param name="measurements">The set of measurements to check compatibility with.</param>
            /// <remarks>This method guarantees any value combination consolidated in a stream reading only sets values compatible with the corresponding stream measurement definition.</remarks>
            public bool IsCompatibleWith(Measurement.Set measurements)
                => measurements.TryGet(Measurement) is Measurement.Definition measurement
                   && Samples.IsCompatibleWith(measurement.Dimensions);

            public override string ToString()
                => $"{Timestamp}: [{Measurement}] ({Samples.Count}) {string.Join(", ", Samples)}}}";

            public override bool Equals(object obj) => obj is Value other && Equals(other);
            /// <summary>
            /// Equal only when timestamp, measurement key and samples all match.
            /// </summary>
            public bool Equals(Value other) => Timestamp.Equals(other.Timestamp) && Measurement.Equals(other.Measurement) && Samples.Equals(other.Samples);

            /// <summary>
            /// Combines the same three fields that Equals compares.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = 1388797706;
                hashCode = hashCode * -1521134295 + Timestamp.GetHashCode();
                hashCode = hashCode * -1521134295 + Measurement.GetHashCode();
                hashCode = hashCode * -1521134295 + Samples.GetHashCode();
                return hashCode;
            }

            public static bool operator ==(Value left, Value right) => left.Equals(right);
            public static bool operator !=(Value left, Value right) => !(left == right);
        }

        /// <summary>Synchronously stops the measurement stream.</summary>
        /// <remarks>This method ensures all pending measurement values are received.</remarks>
        public void Stop() => StopAsync().GetAwaiter().GetResult();
        /// <summary>Asynchronously stops the measurement stream.</summary>
        /// <remarks>This method ensures all pending measurement values are received.</remarks>
        public async Task StopAsync()
        {
            // Sends the stop request if none was sent yet. If the stream has already ended, this
            // does nothing, and the await below finishes at once because the published subject
            // passes its terminal notification to late subscribers.
            IsStopping = true;

            try
            {
                // IgnoreElements waits only for termination. DefaultIfEmpty gives ToTask one
                // element, so a sequence that completes with no elements does not fault the task.
                // Errors from the pipeline surface here, and only the three filtered types are
                // swallowed.
                await Values.IgnoreElements().DefaultIfEmpty().ToTask().ConfigureAwait(false);
            }
            catch (Exception e) when (e is Error.Exception || e is TimeoutException || e is ConnectionLostException)
            {
                // Asynchronous disposal can be ignored (we dont care about the data).
                Console.WriteLine($"{Device.Name} MS: Swallowed {e.GetType()} for {nameof(Stop)} call.");
            }
        }

        /// <returns>The purpose of this implementation is to identify the measurement type, nothing else. See <see cref="Description.GetHashCode" />, <see cref="Description.Equals(Description)" /> and <see cref="Capability" /> for a description of equality.</returns>
        public override string ToString() => $"{Device.Name} - {Measurements}";

        public override bool Equals(object obj) => Equals(obj as Stream);
        /// <summary>
        /// Streams are equal only when they share a GUID. A null argument compares unequal.
        /// </summary>
        public bool Equals(Stream other) => other != default && guid == other.guid;

        /// <summary>
        /// Hashes only the GUID, matching Equals.
        /// </summary>
        public override int GetHashCode() => 1186239758 + guid.GetHashCode();

        /// <summary>
        /// Routed through EqualityComparer so null operands are handled.
        /// </summary>
        public static bool operator ==(Stream left, Stream right) => EqualityComparer<Stream>.Default.Equals(left, right);
        public static bool operator !=(Stream left, Stream right) => !(left == right);

        /// <summary>
        /// Only requests a stop and returns. It does not wait for the device to reply or for Values
        /// to end, which StopAsync does.
        /// </summary>
        public void Dispose()
        {
            // Does nothing when a stop was already requested or the stream has already completed.
            IsStopping = true;
        }
    }
}
