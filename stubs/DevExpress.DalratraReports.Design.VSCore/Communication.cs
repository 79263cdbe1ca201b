// Stand-in for DevExpress.DalratraReports.Design.VSCore's transport (outside code, not served): the tool
// connects to the designer host's named pipe; both ends then call each other's methods by name. Framing:
// one JSON object per line, {"id","method","args"} for a call and {"id","result"} or {"id","error"} for
// its answer. Calls are answered concurrently, so either end may call back while it is being called.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.DalratraReports.Design.Communication;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DevExpress.DalratraReports.Design.VSCore.Communication {
    public static class CommunicationManager {
        /// <summary>Connects to the host's pipe, serves <paramref name="server"/> on it and returns the host's side.</summary>
        public static async Task<IDesignerClient> GetClientAsync(string pipeName, IDesignerServer server) {
            var pipe = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            await Task.Run(() => pipe.Connect(ExternalDesignerToolLauncher.OpenConnectionTimeout));
            return new DesignerClientProxy(new PipeChannel(pipe, server, typeof(IDesignerServer)));
        }
    }

    /// <summary>The host's callbacks, carried over the channel.</summary>
    class DesignerClientProxy : IDesignerClient {
        readonly PipeChannel channel;
        public DesignerClientProxy(PipeChannel channel) { this.channel = channel; }
        public Task<bool> PingAsync() => channel.CallAsync<bool>(nameof(PingAsync));
        public Task<string> GetProjectOutputDirectoryAsync() => channel.CallAsync<string>(nameof(GetProjectOutputDirectoryAsync));
        public Task<ConnectionStringInformation> GetConnectionStringInfoAsync(string connectionName) => channel.CallAsync<ConnectionStringInformation>(nameof(GetConnectionStringInfoAsync), connectionName);
        public Task<ConnectionStringInformation[]> GetConfigFileConnectionsAsync() => channel.CallAsync<ConnectionStringInformation[]>(nameof(GetConfigFileConnectionsAsync));
        public Task AddPreviewErrorAsync(ErrorDataInfo error) => channel.CallAsync<object>(nameof(AddPreviewErrorAsync), error);
        public Task ClearPreviewErrorsAsync() => channel.CallAsync<object>(nameof(ClearPreviewErrorsAsync));
        public Task AddExportErrorAsync(ErrorDataInfo error) => channel.CallAsync<object>(nameof(AddExportErrorAsync), error);
        public Task ClearExportErrorsAsync() => channel.CallAsync<object>(nameof(ClearExportErrorsAsync));
    }

    /// <summary>The error an end answered a call with; its message is the remote exception's message.</summary>
    public class RemoteCallException : Exception {
        public RemoteCallException(string message) : base(message) { }
    }

    /// <summary>
    /// One end of the pipe: answers calls on <c>handler</c> through the methods of <c>contract</c>, and makes
    /// calls on the other end. Streams travel as bytes. When the pipe closes, every waiting call fails with IOException.
    /// </summary>
    public class PipeChannel : IDisposable {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        readonly Stream stream;
        readonly object handler;
        readonly Type contract;
        readonly StreamWriter writer;
        readonly ConcurrentDictionary<long, TaskCompletionSource<JToken>> pending = new ConcurrentDictionary<long, TaskCompletionSource<JToken>>();
        long lastId;
        volatile bool closed;

        public PipeChannel(Stream stream, object handler, Type contract) {
            this.stream = stream;
            this.handler = handler;
            this.contract = contract;
            writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            Task.Factory.StartNew(ReadLoop, TaskCreationOptions.LongRunning);
        }

        public event EventHandler Closed;

        public async Task<T> CallAsync<T>(string method, params object[] args) {
            var id = Interlocked.Increment(ref lastId);
            var answer = new TaskCompletionSource<JToken>(TaskCreationOptions.RunContinuationsAsynchronously);
            pending[id] = answer;
            if(closed)
                answer.TrySetException(new IOException("The pipe is closed."));
            else
                Send(new JObject { ["id"] = id, ["method"] = method, ["args"] = JArray.FromObject(args.Select(ToWire).ToArray(), serializer) });
            var result = await answer.Task.ConfigureAwait(false);
            return (T)FromWire(result, typeof(T));
        }

        void Send(JObject message) {
            try {
                lock(writer)
                    writer.WriteLine(message.ToString(Formatting.None));
            } catch(Exception e) when(e is IOException || e is ObjectDisposedException) {
                Close();
                throw new IOException("The pipe is closed.", e);
            }
        }

        static object ToWire(object value) {
            if(value is Stream s) {
                using(s)
                using(var copy = new MemoryStream()) {
                    s.CopyTo(copy);
                    return copy.ToArray();
                }
            }
            return value;
        }
        static object FromWire(JToken token, Type type) {
            if(token == null || token.Type == JTokenType.Null || type == typeof(object))
                return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            if(typeof(Stream).IsAssignableFrom(type))
                return new MemoryStream(token.ToObject<byte[]>(serializer));
            return token.ToObject(type, serializer);
        }

        void ReadLoop() {
            try {
                using(var reader = new StreamReader(stream, Encoding.UTF8)) {
                    string line;
                    while((line = reader.ReadLine()) != null) {
                        var message = JObject.Parse(line);
                        if(message["method"] != null)
                            Task.Run(() => Answer(message));
                        else if(pending.TryRemove(message.Value<long>("id"), out var answer)) {
                            if(message["error"] != null)
                                answer.TrySetException(new RemoteCallException(message.Value<string>("error")));
                            else
                                answer.TrySetResult(message["result"]);
                        }
                    }
                }
            } catch(Exception e) when(e is IOException || e is ObjectDisposedException) {
            }
            Close();
        }

        async Task Answer(JObject message) {
            var reply = new JObject { ["id"] = message["id"] };
            try {
                string name = message.Value<string>("method");
                var method = contract.GetMethods().Concat(contract.GetInterfaces().SelectMany(i => i.GetMethods())).FirstOrDefault(m => m.Name == name)
                    ?? throw new MissingMethodException(contract.Name, name);
                var args = (JArray)message["args"];
                var parameters = method.GetParameters();
                var values = parameters.Select((p, i) => FromWire(i < args.Count ? args[i] : null, p.ParameterType)).ToArray();
                object result;
                try {
                    result = method.Invoke(handler, values);
                } catch(TargetInvocationException e) {
                    throw e.InnerException;
                }
                if(result is Task task) {
                    await task.ConfigureAwait(false);
                    var resultProperty = task.GetType().GetProperty("Result");
                    result = method.ReturnType.IsGenericType ? resultProperty.GetValue(task) : null;
                }
                reply["result"] = result == null ? JValue.CreateNull() : JToken.FromObject(new[] { ToWire(result) }, serializer)[0];
            } catch(Exception e) {
                reply["error"] = e.Message;
            }
            try {
                Send(reply);
            } catch(IOException) {
            }
        }

        void Close() {
            if(closed)
                return;
            closed = true;
            foreach(var id in pending.Keys.ToList())
                if(pending.TryRemove(id, out var answer))
                    answer.TrySetException(new IOException("The pipe is closed."));
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose() {
            stream.Dispose();
            Close();
        }
    }
}
