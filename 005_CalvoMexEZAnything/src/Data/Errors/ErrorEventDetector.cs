/*
 * Watches a device's error-message event and lets callers run work while reacting to device errors
 * raised during it. Errors exposes the event as an observable of parsed errors. The
 * CallButCancelOnError overloads attach a handler for one call and, when a matching error arrives,
 * cancel the work and rethrow it as that error's exception. The CallAndAccumulateErrors overloads
 * collect matching errors into an array instead. CallAndDetectErrors nests the two so one callback
 * picks ignore, collect or cancel per error, and CallAndAccumulateOrCancelOnErrors builds that
 * callback from a source specifier, a type and a predicate.
 */
using System;
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Threading;
using CalvoMex.EZAnything.Data.Errors.Interfaces.Extensions;
using CalvoMex.EZAnything.Data.Errors.Abstract;
using CalvoMex.EZAnything.Data.Errors.Interfaces;
using CalvoMex.EZAnything.Data.Errors.Messaging.EventArgs;
using CalvoMex.EZAnything.Data.Errors.Messaging.Interfaces;
using CalvoMex.EZAnything.Data.Models;

namespace CalvoMex.EZAnything.Data.Errors
{
    internal class ErrorEventDetector
    {
        private readonly EZDevice _device;

        /// <summary>
        /// Each subscription attaches its own handler to the device event and detaches it on
        /// dispose. Event args that are not ReceivedErrorEventArgs, such as unparsable messages,
        /// are dropped, and unlike the call helpers this stream does not check MessageType.
        /// </summary>
        public IObservable<IError> Errors => Observable.FromEventPattern<IErrorMessageEventArgs>(
                handler => _device.ReceivedErrorMessage += handler,
                handler => _device.ReceivedErrorMessage -= handler
            ).Select(p => p.EventArgs)
            .OfType<ReceivedErrorEventArgs>()
            .Select(e => e.Error);

        public ErrorEventDetector(EZDevice device)
        {
            _device = device ?? throw new ArgumentNullException(nameof(device));
        }

        /// <summary>
        /// Keeps only errors whose kind reports the given source specifier.
        /// </summary>
        public IObservable<IError> GetErrors(Error.Source.Specifier errorSource) => Errors
            .Where(e => e.Kind.Source.Specifier == errorSource);

        public TResult CallButCancelOnError<TResult>(Func<CancellationToken, TResult> cancellableFunc,
                CancellationToken cancellationToken,
                Predicate<IError> predicate = null)
        {
            if (cancellableFunc == null) throw new ArgumentNullException(nameof(cancellableFunc));
            // With no predicate, any received error cancels the call.
            if (predicate == null) predicate = error => true;

            // Created before the handler exists so the handler can cancel it, and disposed only at
            // method exit, after the finally block has detached the handler.
            using var errorCTS = new CancellationTokenSource();
            IError error = null;

            void OnErrorEvent(object sender, IErrorMessageEventArgs args)
            {
                // Only error-type messages that were parsed into an IError can cancel; unparsable
                // ones are skipped.
                if (args.MessageType != MessageType.Error) return;
                if (!(args is ReceivedErrorEventArgs receivedErrorEventArgs)) return;
                if (predicate.Invoke(receivedErrorEventArgs.Error))
                {
                    try
                    {
                        // The error is stored before Cancel so that the catch block below finds it
                        // set once the work observes cancellation.
                        error = receivedErrorEventArgs.Error;
                        errorCTS.Cancel();
                    }
                    catch (ObjectDisposedException)
                    {
                        Console.WriteLine(
                            "Failed to cancel disposed CancellationTokenSource in ErrorEventDetector" +
                            "CallButCancelOnError() must have already been cancelled. Ignoring...");
                    }
                }
            }

            try
            {
                // The linked token fires when either the caller's token or a matching device error
                // cancels, so the work needs only one token.
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(errorCTS.Token, cancellationToken);
                // Subscribed inside the try so the finally block always detaches it, even when the
                // work throws.
                _device.ReceivedErrorMessage += OnErrorEvent;
                return cancellableFunc(cts.Token);
            }
            catch (OperationCanceledException) when (errorCTS.IsCancellationRequested)
            {
                throw error.CreateException();
            }
            finally
            {
                _device.ReceivedErrorMessage -= OnErrorEvent;
            }
        }

        public TResult CallButCancelOnError<TResult>(Func<CancellationToken, TResult> cancellableFunc,
                CancellationToken cancellationToken,
                Error.Source.Specifier errorSource) => CallButCancelOnError(
            cancellableFunc,
            cancellationToken,
            error => error.Kind.Source.Specifier == errorSource);

        public TResult CallButCancelOnError<TResult>(Func<CancellationToken, TResult> cancellableFunc,
                CancellationToken cancellationToken) =>
            CallButCancelOnError(cancellableFunc, cancellationToken, predicate: null);

        public TResult CallButCancelOnError<TResult>(Func<CancellationToken, TResult> cancellableFunc,
                Predicate<IError> predicate = null) =>
            CallButCancelOnError(cancellableFunc, CancellationToken.None, predicate);

        public TResult CallButCancelOnError<TResult>(Func<CancellationToken, TResult> cancellableFunc,
                Error.Source.Specifier errorSource) =>
            CallButCancelOnError(cancellableFunc, CancellationToken.None, errorSource);

        public TResult CallButCancelOnError<TResult>(Func<CancellationToken, TResult> cancellableFunc) =>
            CallButCancelOnError(cancellableFunc, CancellationToken.None, predicate: null);

        /// <summary>
        /// Runs the function synchronously, recording errors of type TError that pass the predicate
        /// and arrive while it runs; errors of other types are ignored without calling the
        /// predicate.
        /// </summary>
        public TResult CallAndAccumulateErrors<TResult, TError>(Func<TResult> function,
                out TError[] errors,
                Predicate<TError> predicate = null)
            where TError : IError
        {
            if (function == null) throw new ArgumentNullException(nameof(function));
            if (predicate == null) predicate = error => true;

            // A concurrent queue, since the device event may be raised on another thread while the
            // function runs.
            var accumulated = new ConcurrentQueue<TError>();

            void OnErrorEvent(object sender, IErrorMessageEventArgs args)
            {
                if (args.MessageType != MessageType.Error) return;
                if (!(args is ReceivedErrorEventArgs receivedErrorEventArgs)) return;
                if (!(receivedErrorEventArgs.Error is TError error)) return;
                if (predicate.Invoke(error)) accumulated.Enqueue(error);
            }

            try
            {
                _device.ReceivedErrorMessage += OnErrorEvent;
                return function();
            }
            finally
            {
                _device.ReceivedErrorMessage -= OnErrorEvent;
                // Assigned in finally, so the caller receives the errors collected so far, in
                // arrival order, even when the function throws.
                errors = accumulated.ToArray();
            }
        }

        public TResult CallAndAccumulateErrors<TResult, TError>(Func<TResult> function, out TError[] errors,
                Error.Source.Specifier errorSource) where TError : IError => CallAndAccumulateErrors(function,
            out errors,
            error => error.Kind.Source.Specifier == errorSource);

        public TResult CallAndAccumulateErrors<TResult, TError>(Func<TResult> function, out TError[] errors)
            where TError : IError => CallAndAccumulateErrors(function, out errors, predicate: null);

        /// <summary>
        /// What CallAndDetectErrors does with each received error: skip it, add it to the output
        /// array, or cancel the running work.
        /// </summary>
        public enum DetectionBehavior
        {
            Ignore,
            Accumulate,
            Cancel
        }

        public TResult CallAndDetectErrors<TResult, TError>(Func<CancellationToken, TResult> cancellableFunc,
                Func<TError, DetectionBehavior> behaviorFunc, CancellationToken cancellationToken,
                out TError[] errors)
            where TError : IError
        {
            if (cancellableFunc == null) throw new ArgumentNullException(nameof(cancellableFunc));
            if (behaviorFunc == null) throw new ArgumentNullException(nameof(behaviorFunc));

            // The accumulating handler is attached first and the cancelling one inside it, and
            // each consults behaviorFunc separately. For example, an error mapped to Cancel
            // cancels and rethrows, while one mapped to Accumulate is only queued. Because
            // accumulation fills its array in a finally block, errors collected before a
            // cancellation still reach the out parameter.
            return CallAndAccumulateErrors(() => CallButCancelOnError(
                innerCancellationToken => cancellableFunc(innerCancellationToken),
                cancellationToken,
                anyError => anyError is TError error && behaviorFunc(error) == DetectionBehavior.Cancel), out errors,
                error => behaviorFunc(error) == DetectionBehavior.Accumulate);
        }

        public TResult CallAndDetectErrors<TResult, TError>(Func<CancellationToken, TResult> cancellableFunc,
                Func<TError, DetectionBehavior> behaviorFunc, out TError[] errors)
            where TError : IError => CallAndDetectErrors(cancellableFunc, behaviorFunc, CancellationToken.None,
            out errors);

        /// <summary>
        /// Errors from other sources are ignored. From the given source, errors of type TError that
        /// pass the predicate are collected, and any other error from that source cancels the work.
        /// </summary>
        public TResult CallAndAccumulateOrCancelOnErrors<TResult, TError>(
                Func<CancellationToken, TResult> cancellableFunc,
                Error.Source.Specifier errorSource, CancellationToken cancellationToken, out TError[] errors,
                Predicate<TError> predicate = null)
            where TError : IError
        {
            if (predicate == null) predicate = error => true;

            // The inner call is made with IError as its error type so that errors not of type
            // TError can reach the behavior callback and trigger cancellation.
            IError[] anyErrors = null;
            try
            {
                return CallAndDetectErrors(cancellableFunc,
                    anyError =>
                    {
                        if (anyError.Kind.Source.Specifier != errorSource) return DetectionBehavior.Ignore;
                        // A source match of the wrong type is treated as fatal rather than
                        // ignored.
                        if (!(anyError is TError error)) return DetectionBehavior.Cancel;
                        if (!predicate.Invoke(error)) return DetectionBehavior.Cancel;
                        return DetectionBehavior.Accumulate;
                    }, cancellationToken, out anyErrors);
            }
            finally
            {
                // Only errors that passed the TError check were accumulated, so every cast here
                // succeeds, and the out array is filled even when the call ends in an exception.
                errors = Array.ConvertAll(anyErrors, e => (TError)e);
            }
        }

        public TResult CallAndAccumulateOrCancelOnErrors<TResult, TError>(
                Func<CancellationToken, TResult> cancellableFunc,
                Error.Source.Specifier errorSource, out TError[] errors, Predicate<TError> predicate = null)
            where TError : IError =>
            CallAndAccumulateOrCancelOnErrors(cancellableFunc, errorSource, CancellationToken.None, out errors,
                predicate);

        public TResult CallAndAccumulateOrCancelOnErrors<TResult, TError>(
                Func<CancellationToken, TResult> cancellableFunc,
                Error.Source.Specifier errorSource, out TError[] errors)
            where TError : IError =>
            CallAndAccumulateOrCancelOnErrors(cancellableFunc, errorSource, out errors, null);
    }
}
