/*
 * Keeps a TCP connection or a TCP server running in the background and passes each connected
 * client's stream to a supplied handler until Dispose. The address constructor dials the endpoint
 * in 30-second attempts and, through KeepAlive, reconnects five seconds after each session ends.
 * The port constructor listens and serves accepted clients one after another. One
 * CancellationTokenSource drives both: cancelling it closes the current client, stops the listener
 * and ends every loop. Events report connect timeouts, listener starts, listener failures and
 * connection failures.
 */
namespace CalvoMex.Net;

using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

public class TcpHelper : IDisposable
{
    #region <Constructor>
    private TcpHelper(ConnectionHandler handler)
    {
        this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        cancellation = new CancellationTokenSource();
    }
    public TcpHelper(ConnectionHandler handler, IPEndPoint endPoint)
        : this(handler,endPoint.Address,endPoint.Port)
    {}
    public TcpHelper(ConnectionHandler handler, IPAddress address, int port)
        : this(handler)
    {
        // Only the client path sets this delay, so KeepAlive pauses between sessions; the server
        // path keeps Zero and accepts again at once.
        retryDelay =TimeSpan.FromSeconds(5);
        Task.Run(() => KeepAlive(async () =>
        {
            for (;;)
            {
                var tcp =new TcpClient();

                try
                {
                    var time =TimeSpan.FromSeconds(30);
                    var timeout =Task.Delay(time,cancellation.Token);
                    var connecting =tcp.ConnectAsync(address,port);
                    // The outer await picks whichever task ends first. The inner await rethrows a
                    // connect error, or OperationCanceledException once disposal cancels the
                    // timeout, so only an expired timeout reaches the check below.
                    await await Task.WhenAny(connecting,timeout);

                    if (tcp.Connected)
                        return tcp;

                    // Retrying receives the 30-second attempt timeout, and the next attempt starts
                    // without a pause.
                    Retrying?.Invoke(time);
                    tcp.Close();
                }
                catch
                {
                    tcp.Close();
                    throw;
                }

                // Stops dialing after disposal; KeepAlive then ends quietly on the
                // OperationCanceledException.
                cancellation.Token.ThrowIfCancellationRequested();
            }
        }));
    }
    public TcpHelper(ConnectionHandler handler, int port)
        : this(handler)
    {
        Task.Run(async () =>
        {
            // While the task is not cancelled...
            while (!cancellation.IsCancellationRequested)
            {
                // Create the server listener, and start.
                var tcp =TcpListener.Create(port);

                try
                {
                    tcp.Start();

                    // Notify listen events.
                    Listening?.Invoke(port);

                    // Cancellation registration MUST BE DISPOSED BEFORE the TcpListener is disposed, otherwise, "ObjectDisposedException".
                    using (cancellation.Token.Register(tcp.Stop))
                    {
                        // while not cancelled, the listener keeps accepting new connections.
                        await KeepAlive(tcp.AcceptTcpClientAsync);
                    }
                }
                catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception e)
                {
                    // Notify listen failures.
                    ListeningFailed?.Invoke(e);
                    // Any other failure recreates the listener on the same port with no pause;
                    // after cancellation the loop condition ends it.
                    continue;
                }
                finally
                {
                    // Stop in finally releases the port on every exit, even when the cancellation
                    // registration has already stopped the listener.
                    tcp.Stop();
                }
            }
        },cancellation.Token);
    }
    #endregion

    #region <IDisposable>
    public void Dispose()
    {
        // Cancel fires the registered callbacks, which close the current client and stop the
        // listener, before the source is disposed.
        cancellation.Cancel();
        cancellation.Dispose();
    }
    #endregion

    #region Methods
    /// <summary>
    /// Takes a client from the factory, runs the handler on its stream, disposes the client and
    /// repeats until cancellation. Failures from connecting or from the handler go to
    /// ConnectionFailed, and the loop continues.
    /// </summary>
    private async Task KeepAlive(Func<Task<TcpClient>> clientFactory)
    {
        while (!cancellation.IsCancellationRequested)
        {
            try
            {
                // Closing the client on cancellation makes the handler's pending stream calls
                // fail. The registration is disposed before the client because using blocks unwind
                // in reverse order.
                using (var client =await clientFactory())
                using (cancellation.Token.Register(client.Close))
                {
                    var stream =client.GetStream();
                    await handler(client.Client.RemoteEndPoint,stream,cancellation.Token);
                }
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
                break;
            }
            catch (Exception e) when (!cancellation.IsCancellationRequested)
            {
                ConnectionFailed?.Invoke(e);
            }

            if (retryDelay > TimeSpan.Zero)
            {
                try
                {
                    // A cancelled wait ends the loop instead of being reported as a failure.
                    await Task.Delay(retryDelay,cancellation.Token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }
    }
    #endregion

    #region Data members
    /// <summary>
    /// The client is disposed once the returned task completes, so the handler has to finish with
    /// the stream by then.
    /// </summary>
    public delegate Task ConnectionHandler(EndPoint endpoint, NetworkStream stream, CancellationToken cancellation);
    public delegate void FailureHandler(Exception exception);
    public delegate void RetryingHandler(TimeSpan timeout);
    public delegate void ListeningHandler(int port);

    public event RetryingHandler              Retrying;
    public event ListeningHandler             Listening;
    public event FailureHandler               ListeningFailed;
    public event FailureHandler               ConnectionFailed;

    private readonly CancellationTokenSource  cancellation;
    private readonly ConnectionHandler        handler;
    /// <summary>
    /// This is the pause between sessions in KeepAlive; it stays Zero unless the client constructor
    /// sets it.
    /// </summary>
    private          TimeSpan                 retryDelay =TimeSpan.Zero;
    #endregion
}
