/*
 * Adds measurement streaming, diagnostic JSON retrieval, RTC clock setting and encoder timeout
 * inquiry to the device model. Every device request goes through the
 * SendMessageThenWaitForResponseEvent overloads, which send a message and block until a matching
 * event arrives through an EventRef or the timeout expires. StreamMeasurements calls
 * StartMeasurementStream to learn the clock, delay and offset. It then wraps them in CurrentStream
 * and blocks until the stream's values end, with file logging silenced meanwhile. Failures are
 * written to the console, raised through OnError and rethrown, and a failed stream gets a
 * best-effort StopStream.
 */
using CalvoMex.EZAnything.Data.Diagnostics;
using CalvoMex.EZAnything.Data.Errors;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.MeasurementStreams;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.MeasurementStreams.Messaging.MessageBuilderArguments;
using CalvoMex.EZAnything.IO;
using CalvoMex.Events;
using CalvoMex.Events.Extensions;
using CalvoMex.MVVM;
using CalvoMex.Timing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using EZError = CalvoMex.EZAnything.Data.Errors.ErrorEventArgs;
using EZErrorException = CalvoMex.EZAnything.Data.Errors.Abstract.Error.Exception;
using EZErrorSource = CalvoMex.EZAnything.Data.Errors.Interfaces.IErrorSource;

namespace CalvoMex.EZAnything.Data.Models
{
    public partial class EZDevice : BindableBase, IComparable<EZDevice>, IErrorSourceFactory
    {
        // Another Cross-class lock for safety.
        public static readonly object measurementLock = new object();

        #region Device Type, Handling, and Errors

        /// <summary>
        /// Lazy iterator yielding the Firmware, SettingProfiles and SaveToFlash source singletons
        /// in that order; each enumeration yields the same three instances again.
        /// </summary>
        internal static IEnumerable<EZErrorSource> ErrorSourcesForPreferences()
        {
            yield return Errors.Firmware.Error.Source.Singleton;
            yield return Errors.SettingProfiles.Error.Source.Singleton;
            yield return Errors.SaveToFlash.Error.Source.Singleton;
        }

        /// <summary>
        /// Yields the same three singletons in the same order as ErrorSourcesForPreferences.
        /// </summary>
        internal static IEnumerable<EZErrorSource> ErrorSourcesForThrowing()
        {
            yield return Errors.Firmware.Error.Source.Singleton;
            yield return Errors.SettingProfiles.Error.Source.Singleton;
            yield return Errors.SaveToFlash.Error.Source.Singleton;
        }

        /// <summary>
        /// Hands the action to StartTask with TaskError as its error handler and returns the
        /// resulting task.
        /// </summary>
        private Task CatchErrors(Action action) => StartTask(action, TaskError);

        /// <summary>
        /// Sets Status first, then records that the device has been connected at least once.
        /// </summary>
        private void MarkAsInitializing()
        {
            Status = InitializationStatus.Initializing;
            PreviouslyConnected = true;
        }

        /// <summary>
        /// TimeSpan overload that also collects errors: responsePredicate picks the awaited event
        /// and accumulatePredicate picks which errors end up in the out array.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs, TError>(MessageType messageType, EventRef<TEventArgs> eventRef, TimeSpan timeout, CancellationToken cancellationToken, out TError[] errors, object parameter = null, Predicate<TEventArgs> responsePredicate = null, Predicate<TError> accumulatePredicate = null) where TError : IError
        {
            // Accepts TotalMilliseconds from -1 through int.MaxValue so the cast below cannot
            // overflow; -1 is let through, which the message describes as infinite.
            if (timeout.TotalMilliseconds < -1
                || timeout.TotalMilliseconds > int.MaxValue)
            {
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(timeout),
                        "TimeSpan.TotalMilliseconds must be greater-than zero and less-than int.MaxValue; or \"-1\" for infinite timeout");
                }
            }
            // The cast truncates fractions, so 2.9 ms becomes 2 and -0.5 ms becomes 0.
            int timeoutInMS = (int)timeout.TotalMilliseconds;
            return SendMessageThenWaitForResponseEvent(messageType, eventRef, timeoutInMS, cancellationToken, out errors, parameter, responsePredicate, accumulatePredicate);
        }

        /// <summary>
        /// TimeSpan overload without error collection; the same range check and truncating cast are
        /// applied before forwarding.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs>(MessageType messageType, EventRef<TEventArgs> eventRef, TimeSpan timeout, CancellationToken cancellationToken, Predicate<TEventArgs> predicate = null, object parameter = null)
        {
            if (timeout.TotalMilliseconds < -1 || timeout.TotalMilliseconds > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(timeout), "TimeSpan.TotalMilliseconds must be greater-than zero and less-than int.MaxValue; or \"-1\" for infinite timeout");
            }

            int timeoutInMS = (int)timeout.TotalMilliseconds;
            return SendMessageThenWaitForResponseEvent(messageType, eventRef, timeoutInMS, cancellationToken, predicate, parameter);
        }

        /// <summary>
        /// Overloads without a token pass CancellationToken.None, so these waits end only on a
        /// matching response, an error or the timeout.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs, TError>(MessageType messageType, EventRef<TEventArgs> eventRef, TimeSpan timeout, out TError[] errors, object parameter = null, Predicate<TEventArgs> responsePredicate = null, Predicate<TError> accumulatePredicate = null) where TError : IError
            => SendMessageThenWaitForResponseEvent(messageType, eventRef, timeout, CancellationToken.None, out errors, parameter, responsePredicate, accumulatePredicate);

        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs>(MessageType messageType, EventRef<TEventArgs> eventRef, TimeSpan timeout, Predicate<TEventArgs> predicate = null, object parameter = null)
            => SendMessageThenWaitForResponseEvent(messageType, eventRef, timeout, CancellationToken.None, predicate, parameter);

        /// <summary>
        /// Overloads without a timeout forward to the token forms that take no timeout argument.
        /// </summary>
        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs, TError>(MessageType messageType, EventRef<TEventArgs> eventRef, out TError[] errors, object parameter = null, Predicate<TEventArgs> responsePredicate = null, Predicate<TError> accumulatePredicate = null) where TError : IError
            => SendMessageThenWaitForResponseEvent(messageType, eventRef, CancellationToken.None, out errors, parameter, responsePredicate, accumulatePredicate);

        private TEventArgs SendMessageThenWaitForResponseEvent<TEventArgs>(MessageType messageType, EventRef<TEventArgs> eventRef, Predicate<TEventArgs> predicate = null, object parameter = null)
            => SendMessageThenWaitForResponseEvent(messageType, eventRef, CancellationToken.None, predicate, parameter);

        public event EventHandler<IErrorMessageEventArgs> ReceivedErrorMessage;
        /// <summary>
        /// Wraps the event's add and remove accessors so the event can be passed as a value to the
        /// wait helpers, which subscribe and unsubscribe through it.
        /// </summary>
        public EventRef<IErrorMessageEventArgs> ReceivedErrorMessageRef => ReceivedErrorMessage.ByRef(h => ReceivedErrorMessage += h, h => ReceivedErrorMessage -= h);
        public void FireReceivedErrorMessage(IErrorMessageEventArgs eventArgs)
        {
            // With no subscribers the null-conditional call does nothing.
            ReceivedErrorMessage?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Non-null only while a stream is running: assigned in StreamMeasurements and reset to
        /// null in its finally block.
        /// </summary>
        public Stream CurrentStream
        {
            get { return _currentStream; }
            private set { SetValue(ref _currentStream, value); }
        }

        /// <summary>
        /// Support is decided solely by the device Type.
        /// </summary>
        public bool CanStreamMeasurements => Type.CanStreamMeasurements();

        /// <summary>
        /// Blocks the calling thread for the whole life of the stream. Failed preconditions are
        /// reported through OnError and the method returns without throwing, whereas failures after
        /// the start are reported and rethrown. A null progressHandler makes every progress report
        /// below a no-op.
        /// </summary>
        public void StreamMeasurements(Stream.Configuration? maybeConfigured = default(Stream.Configuration?), IProgress<ProgressEventArgs> progressHandler = default(IProgress<ProgressEventArgs>))
        {

            // (0) First Assert...

            if (!CanStreamMeasurements) { OnError(this, new EZError("This EZDevice does not support Measurement Streams!", "Measurement Streams Error - Not Supported", "StreamMeasurements", new Exception("Device Not Supported"), new EZSimpleDevice(this))); return; }
            // A connected device with no messaging service also lands here, because the
            // null-conditional yields null.
            if (ConnectionStatus != ConnectionStatuses.Connected) { OnError(this, new EZError("EZDevice must be connected to start a measurement stream!", "Measurement Streams Error - Not Connected", "StreamMeasurements", new Exception("Device Not Connected"), new EZSimpleDevice(this))); return; }
            if (messagingService?.NetworkChannel == null) { OnError(this, new EZError("EZDevice does not have a set Network Channel!", "Measurement Streams Error - No Network Channel", "StreamMeasurements", new Exception("No Network Channel"), new EZSimpleDevice(this))); return; }

            // (1) Create Progress Reporter
            ProgressReporter progressReporter = progressHandler?.GetProgressReporter(
                new ProgressEventArgs
                {
                    Device = new EZSimpleDevice(this),
                    State = ProgressEventArgs.ProgressState.Working,
                    Progress = default(ulong),
                    ProgressCertainty = ProgressEventArgs.ValueCertainty.Unknown,
                    Total = default(ulong),
                    TotalCertainty = ProgressEventArgs.ValueCertainty.Unknown
                });

            // First report, sent before any device traffic, with every field left null.
            progressReporter?.ReportProgress(
                progressState: default(ProgressEventArgs.ProgressState?),
                progress: default(ulong?),
                progressCertainty: default(ProgressEventArgs.ValueCertainty?),
                total: default(ulong?),
                totalCertainty: default(ProgressEventArgs.ValueCertainty?));

            // Any exception from here on, including those rethrown by the inner catches, reaches
            // the outer catch, which marks progress as Error and asks the device to stop.
            try
            {
                // Throws on a failed or unanswered StartStream, in which case logging is never
                // silenced and CurrentStream is never set.
                var description = StartMeasurementStream(maybeConfigured);
                // Create CurrentStream
                Stream CreateCurrentStream()
                {
                    // Pattern-matching the nullable struct: a value means a Configured stream
                    // built from that configuration, null means a Full stream.
                    if (maybeConfigured is Stream.Configuration configured)
                    {
                        // Here we configured; create a
                        // Configured Measurement Stream.
                        return Stream.Configured.CreateCurrent(this, description, configured);
                    }
                    else
                    {
                        // Here we didn't configure; create a
                        // Full Measurement Stream.
                        return Stream.Full.CreateCurrent(this, description);
                    }
                }

                // Turns off file logging of accumulated bytes while values flow; the finally below
                // turns it back on whatever the outcome.
                messagingService.ShouldLogAccumulatedBytesToFile = false;
                Console.WriteLine($"Silencing message logging in {Name} for measurement stream.");

                // The using statement keeps the stream object it was given, so the finally's reset
                // of CurrentStream to null does not stop that stream from being disposed
                // afterwards.
                using (CurrentStream = CreateCurrentStream())
                {
                    // We're here because we start successfully.
                    // Now we yield until the stream completes or fails (error situation).
                    try
                    {
                        // IgnoreElements discards the values and DefaultIfEmpty supplies one
                        // default element, so Wait returns on normal completion instead of
                        // throwing on an empty sequence; an error in the sequence is rethrown
                        // here.
                        var _ = CurrentStream.Values.IgnoreElements().DefaultIfEmpty().Wait();
                    }
                    catch (EZErrorException exception)
                    {
                        Console.WriteLine(exception.ToString());
                        OnError(this, new EZError("EZDevice measurement stream failed.", "Measurement Streams - Value", "StreamMeasurements", exception, new EZSimpleDevice(this)));
                        // Bare throw keeps the stack trace; the outer catch then reports Error
                        // progress and sends StopStream.
                        throw;
                    }
                    catch (TimeoutException exception)
                    {
                        Console.WriteLine(exception.ToString());
                        OnError(this, new EZError("EZDevice did not respond with StreamValue within timeout.", "Measurement Streams - Value", "StreamMeasurements", exception, new EZSimpleDevice(this)));
                        throw;
                    }
                    catch (ConnectionLostException exception)
                    {
                        // Other exception types skip these handlers and reach the outer catch
                        // without an OnError report.
                        Console.WriteLine(exception.ToString());
                        OnError(this, new EZError("EZDevice lost connection so stream has been cancelled.", "Measurement Streams - Value", "StreamMeasurements", exception, new EZSimpleDevice(this)));
                        throw;
                    }
                    finally
                    {
                        // Runs before the using disposes the stream, so observers see
                        // CurrentStream go null first.
                        CurrentStream = null;
                        messagingService.ShouldLogAccumulatedBytesToFile = true;
                    }
                }

                // Reached only when the value sequence completes without error.
                progressReporter?.ReportProgress(
                    progressState: ProgressEventArgs.ProgressState.Done,
                    progressCertainty: ProgressEventArgs.ValueCertainty.Known);
            }
            catch
            {
                progressReporter?.ReportProgress(
                    progressState: ProgressEventArgs.ProgressState.Error,
                    progressCertainty: ProgressEventArgs.ValueCertainty.Known);

                // Sent without waiting for a reply. If SendMessage itself throws, that exception
                // leaves this catch instead of the original one.
                SendMessage(MessageType.MeasurementStream, new EmptyArgument(MeasurementStreamMessage.MessageCommand.StopStream)); // Best Effort attempt to cancel stream.
                throw;
            }
        }

        /// <summary>
        /// Throws plain exceptions instead of calling OnError; both the start and stop requests run
        /// it first.
        /// </summary>
        private void Assert_MeasurementStreams_CommonPreconditions()
        {
            if (!CanStreamMeasurements) { throw new Exception("Device Not Supported"); }
            if (ConnectionStatus != ConnectionStatuses.Connected) { throw new Exception("Device Not Connected"); }
            if (messagingService == null) { throw new Exception("No Messaging Service"); }
            // Kept separate from the check above so the message names which piece is missing.
            if (messagingService?.NetworkChannel == null) { throw new Exception("No Network Channel"); }
            if (messagingService?.NetworkChannel.Status != NetworkChannelStatus.Opened) { throw new Exception("Network Channel Not Opened"); }
        }

        /// <summary>
        /// Sends StartStream command to the device and waits for the response.  Timeout is 15 seconds per call.
        /// </summary>
        private Stream.Description StartMeasurementStream(Stream.Configuration? maybeConfigured = default(Stream.Configuration?))
        {
            // Exceptions from these checks are not caught below, so they propagate without an
            // OnError report.
            Assert_MeasurementStreams_CommonPreconditions();

            // Declared outside the try because the clock calculation after it needs them; both
            // catches rethrow, so they are always assigned when used.
            ReceivedStreamEventArgs response;
            TimeSpan beforeRead;
            TimeSpan afterRead;
            try
            {
                IMeasurementStreamArgument startArgument;
                if (maybeConfigured is Stream.Configuration configured)
                {
                    startArgument = new ConfigurationArgument(MeasurementStreamMessage.MessageCommand.StartStream, configured);
                }
                else
                {
                    startArgument = new EmptyArgument(MeasurementStreamMessage.MessageCommand.StartStream);
                }

                // Host timestamp taken just before the request is sent and again after the
                // response arrives; their difference is the round trip.
                beforeRead = Timestamps.Current;
                // Waits up to 15000 ms. The cast cannot fail because the predicate accepts only
                // ReceivedStreamEventArgs carrying the StartStream command.
                response = (ReceivedStreamEventArgs)SendMessageThenWaitForResponseEvent(MessageType.MeasurementStream, ReceivedMeasurementStreamRef, 15000,
                    e =>
                    {
                        return e is ReceivedStreamEventArgs args && args.Command == MeasurementStreamMessage.MessageCommand.StartStream;
                    },
                    startArgument);
                afterRead = Timestamps.Current;
            }
            catch (EZErrorException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice StartStream request failed.", "Measurement Streams - Start", "StartMeasurementStream", exception, new EZSimpleDevice(this)));
                // Using throw exception rather than a bare throw restarts the exception's stack
                // trace at this line.
                throw exception;
            }
            catch (TimeoutException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice did not respond to StartStream request.", "Measurement Streams - Start", "StartMeasurementStream", exception, new EZSimpleDevice(this)));
                throw exception;
            }

            // Assume the request and the response took equally long.
            var halfRoundTrip = new TimeSpan((afterRead.Ticks - beforeRead.Ticks) / 2);
            // Host time at the moment the device read its clock, minus that clock's reading.
            // Example: request sent at 10.000 s and reply at 10.200 s gives a half round trip of
            // 0.100 s; a device clock of 3.000 s then gives an offset of 10.200 - 0.100 - 3.000 =
            // 7.100 s.
            var spacingDeviceClockTimeToDeviceUTCTime = afterRead - halfRoundTrip - response.Stream.Clock.ToTimeSpan();

            // Carries the device's reported clock and measurements together with the measured
            // one-way delay and the offset computed above.
            return new Stream.Description(
                clock: response.Stream.Clock,
                measurements: response.Stream.Measurements,
                delay: halfRoundTrip,
                offset: spacingDeviceClockTimeToDeviceUTCTime);
        }

        /// <summary>
        /// Sends StopStream command to the device and waits for the response.  Timeout is 5 seconds per call.
        /// </summary>
        internal void StopMeasurementStream()
        {
            // Same preconditions as the start request, and the same plain exceptions that skip the
            // catches below.
            Assert_MeasurementStreams_CommonPreconditions();

            try
            {
                // Waits up to 5000 ms; the response is discarded because only its arrival matters.
                _ /* Stop Stream Response */ = SendMessageThenWaitForResponseEvent(MessageType.MeasurementStream, ReceivedMeasurementStreamRef, 5000,
                                        e =>
                                        {
                                            // A stop is acknowledged by a
                                            // ReceivedResponseEventArgs, while a start is
                                            // acknowledged by a ReceivedStreamEventArgs.
                                            return e is ReceivedResponseEventArgs args && args.Command == MeasurementStreamMessage.MessageCommand.StopStream;
                                        },
                                        new EmptyArgument(MeasurementStreamMessage.MessageCommand.StopStream));
            }
            catch (EZErrorException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice StopStream request failed.", "Measurement Streams - Stop", "StopMeasurementStream", exception, new EZSimpleDevice(this)));
                throw exception;
            }
            catch (TimeoutException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice did not respond to StopStream request.", "Measurement Streams - Stop", "StopMeasurementStream", exception, new EZSimpleDevice(this)));
                throw exception;
            }
        }

        internal event EventHandler<IMeasurementStreamEventArgs> ReceivedMeasurementStream;
        /// <summary>
        /// Passed to the wait helpers by the start and stop requests so they can listen for the
        /// device's stream replies.
        /// </summary>
        internal EventRef<IMeasurementStreamEventArgs> ReceivedMeasurementStreamRef => ReceivedMeasurementStream.ByRef(h => ReceivedMeasurementStream += h, h => ReceivedMeasurementStream -= h);
        internal void FireReceivedMeasurementStream(IMeasurementStreamEventArgs eventArgs)
        {
            // Each call reaches the wait helpers currently listening as well as any other
            // subscribers.
            ReceivedMeasurementStream?.Invoke(this, eventArgs);
        }
        #endregion

        #region Diagnostic JSON methods

        /// <summary>
        /// Support depends on both the device type and its firmware number.
        /// </summary>
        public bool CanSendDiagnosticJson => Type.CanSendDiagnosticJson(FirmwareNum);

        /// <summary>
        /// Throws when unsupported rather than reporting through OnError. Otherwise it blocks for
        /// up to 30000 ms and returns the JSON text of the reply.
        /// </summary>
        public string GetDiagnosticJson()
        {
            if (!CanSendDiagnosticJson) { throw new Exception("Device not supported."); }

            ReceivedDiagnosticJsonEventArgs receivedDiagnosticJsonEventArgs;
            try
            {
                // No predicate, so the first ReceivedDiagnosticJson event after sending is taken
                // as the answer.
                receivedDiagnosticJsonEventArgs = SendMessageThenWaitForResponseEvent(MessageType.DiagnosticJson, ReceivedDiagnosticJsonRef, 30000);
            }
            catch (EZErrorException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice GetDiagnosticJson request failed.", "Diagnostics", "GetDiagnosticJson", exception, new EZSimpleDevice(this)));
                throw exception;
            }
            catch (TimeoutException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice did not respond to GetNames request.", "Diagnostics", "GetDiagnosticJson", exception, new EZSimpleDevice(this)));
                throw exception;
            }

            return receivedDiagnosticJsonEventArgs.Json;
        }


        public event EventHandler<ReceivedDiagnosticJsonEventArgs> ReceivedDiagnosticJson;
        public EventRef<ReceivedDiagnosticJsonEventArgs> ReceivedDiagnosticJsonRef => ReceivedDiagnosticJson.ByRef(h => ReceivedDiagnosticJson += h, h => ReceivedDiagnosticJson -= h);
        /// <summary>
        /// Exposes the current combined delegate to internal callers; it is null when nobody is
        /// subscribed.
        /// </summary>
        internal EventHandler<ReceivedDiagnosticJsonEventArgs> ReceivedDiagnosticJsonHandlers => ReceivedDiagnosticJson;

        #endregion

        #region RTC Clock methods  
        public event EventHandler<SetRtcClockReceivedEventArgs> SetRtcClockReceived;
        /// <summary>
        /// Handed to the wait helper in SetRtcClock so it can listen for the device's
        /// acknowledgement.
        /// </summary>
        public EventRef<SetRtcClockReceivedEventArgs> SetRtcClockReceivedRef => SetRtcClockReceived.ByRef(h => SetRtcClockReceived += h, h => SetRtcClockReceived -= h);
        public void FireSetRtcClockReceived(SetRtcClockReceivedEventArgs eventArgs)
        {
            SetRtcClockReceived?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Sends the host's local time to the device and blocks up to 5000 ms for a reply. Missing
        /// connection or channel is reported through OnError without throwing, while request
        /// failures are reported and rethrown.
        /// </summary>
        public void SetRtcClock()
        {

            if (ConnectionStatus != ConnectionStatuses.Connected)
            {
                OnError(this, new EZError("EZDevice must be connected to set RTC clock!", "Set RTC Clock Error - Not Connected", "SetRtcClock", new Exception("Device Not Connected"), new EZSimpleDevice(this)));
                return;
            }
            if (messagingService?.NetworkChannel == null)
            {
                OnError(this, new EZError("EZDevice does not have a set Network Channel!", "Set RTC Clock Error - No Network Channel", "SetRtcClock", new Exception("No Network Channel"), new EZSimpleDevice(this)));
                return;
            }

            try
            {
                // Captured once so the logged time is exactly the one sent.
                var now = DateTime.Now;
                // Only an event with IsReply set ends the wait; other SetRtcClockReceived events
                // are ignored.
                SendMessageThenWaitForResponseEvent<SetRtcClockReceivedEventArgs>(MessageType.SetRtcClock, SetRtcClockReceivedRef, 5000, rbe => rbe.IsReply, now);

                Console.WriteLine($"RTC CLOCK COMMAND SENT (FT). Time: {now}\n");
            }
            catch (EZErrorException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice Set RTC Clock request failed.", "Set RTC Clock", "SetRtcClock", exception, new EZSimpleDevice(this)));
                throw;
            }
            catch (TimeoutException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice did not respond to Set RTC Clock request.", "Set RTC Clock", "SetRtcClock", exception, new EZSimpleDevice(this)));
                throw;
            }
            // Reached only when the wait above returned without throwing.
            Console.WriteLine($"RTC CLOCK SET SUCCESSFULLY!\n");

        }
        #endregion

        #region Encoder Timeout methods

        /// <summary>
        /// Requires both a connection and the SealScan type; InquireEncoderTimeout itself checks
        /// only the connection and the network channel.
        /// </summary>
        public bool CanInquireEncoderTimeout => (ConnectionStatus == ConnectionStatuses.Connected && Type == DeviceType.SealScan);

        public event EventHandler<EncoderTimeoutReceivedEventArgs> EncoderTimeoutReceived;
        /// <summary>
        /// Lets InquireEncoderTimeout wait on this event; the timeout value reaches callers only
        /// through EncoderTimeoutReceived subscribers.
        /// </summary>
        public EventRef<EncoderTimeoutReceivedEventArgs> EncoderTimeoutReceivedRef => EncoderTimeoutReceived.ByRef(h => EncoderTimeoutReceived += h, h => EncoderTimeoutReceived -= h);
        public void FireEncoderTimeoutReceived(EncoderTimeoutReceivedEventArgs eventArgs)
        {
            EncoderTimeoutReceived?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Blocks up to 5000 ms for the reply but returns nothing. Callers read the value by
        /// subscribing to EncoderTimeoutReceived before calling.
        /// </summary>
        public void InquireEncoderTimeout()
        {
            if (ConnectionStatus != ConnectionStatuses.Connected)
            {
                OnError(this, new EZError("EZDevice must be connected to inquire encoder timeout!", "Inquire Encoder Timeout Error - Not Connected", "InquireEncoderTimeout", new Exception("Device Not Connected"), new EZSimpleDevice(this)));
                return;
            }
            if (messagingService?.NetworkChannel == null)
            {
                OnError(this, new EZError("EZDevice does not have a set Network Channel!", "Inquire Encoder Timeout Error - No Network Channel", "InquireEncoderTimeout", new Exception("No Network Channel"), new EZSimpleDevice(this)));
                return;
            }

            try
            {
                // The predicate accepts any EncoderTimeoutReceived event as the reply, and the
                // returned event args are discarded.
                SendMessageThenWaitForResponseEvent(MessageType.InquireEncoderTimeout, EncoderTimeoutReceivedRef, 5000, _ => true);

                Console.WriteLine($"INQUIRE ENCODER TIMEOUT COMMAND SENT.");
            }
            catch (EZErrorException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice Inquire Encoder Timeout request failed.", "Inquire Encoder Timeout", "InquireEncoderTimeout", exception, new EZSimpleDevice(this)));
                throw;
            }
            catch (TimeoutException exception)
            {
                Console.WriteLine(exception.ToString());
                OnError(this, new EZError("EZDevice did not respond to Inquire Encoder Timeout request.", "Inquire Encoder Timeout", "InquireEncoderTimeout", exception, new EZSimpleDevice(this)));
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Get a JSON serializable object that represents the Device, this can be serialized to JSON and used
        /// to rebuild an <see cref="EZDevice"/> record later.
        /// </summary>
        /// <returns>A JSON serializable object that represents the Device.</returns>
        public EZDeviceJSON GetDeviceAsJSON()
        {
            // The snapshot is built from this instance's current state at the time of the call.
            return new EZDeviceJSON(this);
        }

        /// <summary>
        /// Static, so a change applies to every device at once; it starts at 1.0.
        /// </summary>
        public static double ReducePressureValuesBy = 1.0;
        /// <summary>
        /// Static like the pressure counterpart above, shared by all devices and starting at 1.0.
        /// </summary>
        public static double ReduceEnergyValuesBy = 1.0;
    }
}
